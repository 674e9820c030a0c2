/*
 * Drives one PWM channel from the command line. It prints library and firmware info, initializes
 * the slot, sets frequency and duty, and reads back the real values. It then starts the channel,
 * reports the active mask and digital inputs, and stops it. Every call returns a short status
 * where 0 means success, and the first nonzero status is printed and ends the run with exit code
 * 1.
 */
using System;
using System.Globalization;
using pac8088WNet;

namespace Example
{
    // Usage: dotnet run --project example -- SLOT CH HZ DUTY   (HZ and DUTY may have decimals)
    class Program
    {
        /// <summary>
        /// Prints the call name and status on failure and returns true, so Main can return 1 at
        /// once.
        /// </summary>
        static bool Failed(string name, short rtn)
        {
            if (rtn != 0)
                Console.WriteLine("{0} failed: {1}", name, rtn);
            return rtn != 0;
        }

        static int Main(string[] args)
        {
            // Invariant culture makes float.Parse read "." as the decimal point whatever the
            // machine's locale.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            int slot = int.Parse(args[0]);
            int ch = int.Parse(args[1]);
            float hz = float.Parse(args[2]);
            float duty = float.Parse(args[3]);

            Console.WriteLine("LibVersion: {0}", pac8088W.LibVersion());
            // TrimEnd drops the trailing NUL padding from the date string.
            Console.WriteLine("LibDate: {0}", pac8088W.LibDate().TrimEnd('\0'));
            if (Failed("Init", pac8088W.Init(slot))) return 1;
            Console.WriteLine("FirmwareVersion: {0}", pac8088W.FirmwareVersion(slot));
            if (Failed("SetPWMDuty_Float", pac8088W.SetPWMDuty_Float(slot, ch, hz, duty))) return 1;

            uint deci_Hz = 0;
            ushort deci_duty = 0;
            if (Failed("GetRealPWMDuty_Deci", pac8088W.GetRealPWMDuty_Deci(slot, ch, ref deci_Hz, ref deci_duty))) return 1;
            // Real values come in tenths, so 10005 and 255 print as 1000.5 Hz and 25.5 %.
            Console.WriteLine("Real PWM: {0} Hz, {1} %", deci_Hz / 10.0, deci_duty / 10.0);

            if (Failed("PWM_Start", pac8088W.PWM_Start(slot, ch))) return 1;
            int state = 0, diVal = 0;
            int[] active = new int[8], di = new int[8];
            if (Failed("GetPWMActiveState", pac8088W.GetPWMActiveState(slot, ref state, active))) return 1;
            // Bit n set means channel n runs, so channel 6 alone prints 0x40.
            Console.WriteLine("Active channels: 0x{0:X2}", state);
            if (Failed("GetDI", pac8088W.GetDI(slot, ref diVal, di))) return 1;
            Console.WriteLine("DI: 0x{0:X2}", diVal);
            if (Failed("PWM_Stop", pac8088W.PWM_Stop(slot, ch))) return 1;
            return 0;
        }
    }
}
