/*
 * Exposes the native pac_i8088W.dll to .NET code as static methods. The private nested class
 * declares each native export through P/Invoke, and each public method forwards its arguments
 * straight to one of those declarations, returning the native short result unchanged. No managed
 * state is kept between calls, so nothing here tracks or enforces an order, such as calling Init
 * for a slot before its PWM calls. The only managed logic is the byte-to-string conversion used
 * for the library date.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace pac8088WNet
{
    public class pac8088W
    {
        /// <summary>
        /// Holds only extern declarations, each bound by EntryPoint to an export of pac_i8088W.dll;
        /// the runtime loads the DLL on the first call, so a missing DLL surfaces as
        /// DllNotFoundException at that call rather than at startup.
        /// </summary>
        private class LANNOTRA
        {
            [DllImport("pac_i8088W.dll", EntryPoint = "pac_i8088W_GetLibVersion")]
            public static extern short pac_i8088W_GetLibVersion();
            /// <summary>
            /// The marshaler passes the array as a pointer and copies results back because of Out;
            /// the caller's buffer must hold at least 32 bytes, which LibDate supplies.
            /// </summary>
            [DllImport("pac_i8088W.dll", EntryPoint = "pac_i8088W_GetLibDate")]
            public static extern void pac_i8088W_GetLibDate([Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 32)]byte[] libDate);
            [DllImport("pac_i8088W.dll", EntryPoint = "pac_i8088W_GetFirmwareVersion")]
            public static extern short pac_i8088W_GetFirmwareVersion(int Slot);

            //共用函式
            //-Common-
            [DllImport("pac_i8088W.dll", EntryPoint = "pac_i8088W_Init")]
            public static extern short pac_i8088W_Init(int Slot);

            
            /// <summary>
            /// The three SetPWMDuty variants take the same slot and channel but differ only in how
            /// frequency and duty are typed: uint/ushort integers here, uint/ushort in the Deci
            /// form, and float in the Float form.
            /// </summary>
            [DllImport("pac_i8088W.dll", EntryPoint = "pac_i8088W_SetPWMDuty")]
            public static extern short pac_i8088W_SetPWMDuty(int slot, int ch, uint hz, ushort duty);
            [DllImport("pac_i8088W.dll", EntryPoint = "pac_i8088W_SetPWMDuty_Deci")]
            public static extern short pac_i8088W_SetPWMDuty_Deci(int slot, int ch, uint deci_Hz, ushort deci_duty);
            [DllImport("pac_i8088W.dll", EntryPoint = "pac_i8088W_SetPWMDuty_Float")]
            public static extern short pac_i8088W_SetPWMDuty_Float(int slot, int ch, float f_hz, float f_duty);

            /// <summary>
            /// Both ref parameters are passed as pointers so the native side can write the measured
            /// values into the caller's variables.
            /// </summary>
            [DllImport("pac_i8088W.dll", EntryPoint = "pac_i8088W_GetRealPWMDuty_Deci")]
            public static extern short pac_i8088W_GetRealPWMDuty_Deci(int slot, int ch, ref uint deci_Hz, ref ushort deci_duty);

            [DllImport("pac_i8088W.dll", EntryPoint = "pac_i8088W_SetPWMCountMode")]
            public static extern short pac_i8088W_SetPWMCountMode(int slot, int ch, byte countMode);
            [DllImport("pac_i8088W.dll", EntryPoint = "pac_i8088W_SetBurstCount")]
            public static extern short pac_i8088W_SetBurstCount(int slot, int ch, ushort burstCount);

            [DllImport("pac_i8088W.dll", EntryPoint = "pac_i8088W_PWM_Start")]
            public static extern short pac_i8088W_PWM_Start(int slot, int ch);
            [DllImport("pac_i8088W.dll", EntryPoint = "pac_i8088W_PWM_Stop")]
            public static extern short pac_i8088W_PWM_Stop(int slot, int ch);

            [DllImport("pac_i8088W.dll", EntryPoint = "pac_i8088W_SetSyncChannel")]
            public static extern short pac_i8088W_SetSyncChannel(int slot, int ch, short enBit);

            /// <summary>
            /// The short array is passed as a pointer to its first element with no length argument,
            /// so the caller must preallocate it large enough for whatever the native side writes.
            /// </summary>
            [DllImport("pac_i8088W.dll", EntryPoint = "pac_i8088W_GetSyncChannel")]
            public static extern short pac_i8088W_GetSyncChannel(int slot, int ch, short[] sycArr);
            
            [DllImport("pac_i8088W.dll", EntryPoint = "pac_i8088W_Sync_Start")]
            public static extern short pac_i8088W_Sync_Start(int slot);
            [DllImport("pac_i8088W.dll", EntryPoint = "pac_i8088W_Sync_Stop")]
            public static extern short pac_i8088W_Sync_Stop(int slot);

            [DllImport("pac_i8088W.dll", EntryPoint = "pac_i8088W_SetHardwareTrigChannel")]
            public static extern short pac_i8088W_SetHardwareTrigChannel(int slot, int ch, int triggerState);
            [DllImport("pac_i8088W.dll", EntryPoint = "pac_i8088W_GetHardwareTrigChannel")]
            public static extern short pac_i8088W_GetHardwareTrigChannel(int slot, int ch, ref int triggerState);

            /// <summary>
            /// diVal comes back through a pointer, and diBitArr is filled in place; like the other
            /// array parameters, no length is passed.
            /// </summary>
            [DllImport("pac_i8088W.dll", EntryPoint = "pac_i8088W_GetDI")]
            public static extern short pac_i8088W_GetDI(int slot, ref int diVal, int[] diBitArr);

            [DllImport("pac_i8088W.dll", EntryPoint = "pac_i8088W_GetPWMActiveState")]
            public static extern short pac_i8088W_GetPWMActiveState(int slot, ref int pwmOutputState, int[] activeArray);

        }// End of class LANNOTRA

        //-------------------------------------------------------------------------------- 
        // 類別(Class)函式: 以下為 LANNOTRA lib 提供的函示
        //-------------------------------------------------------------------------------- 

        //-Common Function-
        public static short LibVersion()
        {
            return LANNOTRA.pac_i8088W_GetLibVersion();
        }
        public static short FirmwareVersion(int slot)
        {
            return LANNOTRA.pac_i8088W_GetFirmwareVersion(slot);
        }
        public static string LibDate()
        {
            // Exactly 32 bytes, matching the SizeConst on the native declaration.
            byte[] b = new byte[32];
            LANNOTRA.pac_i8088W_GetLibDate(b);
            // Unused trailing zero bytes are not trimmed, so the result is always 32 characters
            // long. For example, a 10-character date leaves 22 '\0' characters at the end.
            return AscArr2Str(b);
        }

        //--------------------------------------------------
        //-共用函式(Common functions)
        //--------------------------------------------------
        public static short Init(int slot)
        {
            return LANNOTRA.pac_i8088W_Init(slot);
        }

        /// <summary>
        /// Widens each ASCII byte into a two-byte UTF-16 unit, then decodes all b.Length*2 bytes.
        /// For example, 32 input bytes become 64 bytes and then a 32-character string. Any byte
        /// above 0x7F becomes '?' through the ASCII replacement fallback.
        /// </summary>
        private static string AscArr2Str(byte[] b)
        {
            return Encoding.Unicode.GetString(Encoding.Convert(Encoding.ASCII, Encoding.Unicode, b), 0, b.Length * 2);
        }
        /// <summary>
        /// Expects bytes that are already UTF-16 little-endian, two per character. For example, 6
        /// bytes yield 3 characters, with no ASCII widening step.
        /// </summary>
        public static string Arr2Str(byte[] buffer)
        {
            return Encoding.Unicode.GetString(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Like every wrapper below, this returns the native status code as is; no result is
        /// checked or turned into an exception.
        /// </summary>
        public static short SetPWMDuty(int slot, int ch, uint hz, ushort duty)
        {
            return LANNOTRA.pac_i8088W_SetPWMDuty(slot, ch, hz, duty);
        }

        public static short SetPWMDuty_Deci(int slot, int ch, uint deci_Hz, ushort deci_duty)
        {
            return LANNOTRA.pac_i8088W_SetPWMDuty_Deci(slot, ch, deci_Hz, deci_duty);
        }

        public static short SetPWMDuty_Float(int slot, int ch, float f_hz, float f_duty)
        {
            return LANNOTRA.pac_i8088W_SetPWMDuty_Float(slot, ch, f_hz, f_duty);
        }

        /// <summary>
        /// The ref arguments are forwarded as ref, so values written by the native call land in the
        /// caller's variables.
        /// </summary>
        public static short GetRealPWMDuty_Deci(int slot, int ch, ref uint deci_Hz, ref ushort deci_duty)
        {
            return LANNOTRA.pac_i8088W_GetRealPWMDuty_Deci(slot, ch, ref deci_Hz, ref deci_duty);
        }

        public static short SetPWMCountMode(int slot, int ch, byte countMode)
        {
            return LANNOTRA.pac_i8088W_SetPWMCountMode(slot, ch, countMode);
        }
        public static short SetBurstCount(int slot, int ch, ushort burstCount)
        {
            return LANNOTRA.pac_i8088W_SetBurstCount(slot, ch, burstCount);
        }

        /// <summary>
        /// Starts and stops a single channel chosen by ch, while Sync_Start and Sync_Stop further
        /// down take only a slot.
        /// </summary>
        public static short PWM_Start(int slot, int ch)
        {
            return LANNOTRA.pac_i8088W_PWM_Start(slot, ch);
        }
        public static short PWM_Stop(int slot, int ch)
        {
            return LANNOTRA.pac_i8088W_PWM_Stop(slot, ch);
        }

        public static short SetSyncChannel(int slot, int ch, short enBit)
        {
            return LANNOTRA.pac_i8088W_SetSyncChannel(slot, ch, enBit);
        }
        /// <summary>
        /// The ref on sycArr only affects the managed reference. The native call receives the array
        /// contents and can fill them, but it cannot replace the array, so a preallocated, non-null
        /// array is required.
        /// </summary>
        public static short GetSyncChannel(int slot, int ch, ref short[] sycArr)
        {
            return LANNOTRA.pac_i8088W_GetSyncChannel(slot, ch, sycArr);
        }

        public static short Sync_Start(int slot)
        {
            return LANNOTRA.pac_i8088W_Sync_Start(slot);
        }

        public static short Sync_Stop(int slot)
        {
            return LANNOTRA.pac_i8088W_Sync_Stop(slot);
        }

        public static short SetHardwareTrigChannel(int slot, int ch, int triggerState)
        {
            return LANNOTRA.pac_i8088W_SetHardwareTrigChannel(slot, ch, triggerState);
        }

        /// <summary>
        /// triggerState is written by the native call through its pointer.
        /// </summary>
        public static short GetHardwareTrigChannel(int slot, int ch, ref int triggerState)
        {
            return LANNOTRA.pac_i8088W_GetHardwareTrigChannel(slot, ch, ref triggerState);
        }

        /// <summary>
        /// The caller owns diBitArr and must size it. The native call fills it in place and sets
        /// diVal through ref.
        /// </summary>
        public static short GetDI(int slot, ref int diVal, int[] diBitArr)
        {
            return LANNOTRA.pac_i8088W_GetDI(slot, ref diVal, diBitArr);
        }

        /// <summary>
        /// The same pattern as GetDI applies here: pwmOutputState is returned by ref, and
        /// activeArray must be preallocated by the caller.
        /// </summary>
        public static short GetPWMActiveState(int slot, ref int pwmOutputState, int[] activeArray)
        {
            return LANNOTRA.pac_i8088W_GetPWMActiveState(slot, ref pwmOutputState, activeArray);
        }
    }// End of class pac8088W
}
