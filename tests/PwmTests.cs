/*
 * Tests PWM frequency and duty in three unit forms, channel start and stop, and burst versus
 * continuous count modes. Each test runs on its own slot after Init. AssertReal and ActiveMask
 * wrap the getters and assert status 0, and ActiveMask is reused by the sync tests.
 */
using System.Threading;
using pac8088WNet;
using Xunit;

public class PwmTests
{
    /// <summary>
    /// Real values return in tenths of Hz and tenths of a percent and are compared as one pair.
    /// </summary>
    static void AssertReal(int slot, int ch, uint deci_Hz, ushort deci_duty)
    {
        uint hz = 0;
        ushort duty = 0;
        Assert.Equal(0, pac8088W.GetRealPWMDuty_Deci(slot, ch, ref hz, ref duty));
        Assert.Equal((deci_Hz, deci_duty), (hz, duty));
    }

    internal static int ActiveMask(int slot, int[] active)
    {
        int state = 0;
        Assert.Equal(0, pac8088W.GetPWMActiveState(slot, ref state, active));
        return state;
    }

    [Fact]
    public void SetPWMDuty_AllForms_ReadBack_OutOfRangeRefused()
    {
        Assert.Equal(0, pac8088W.Init(1));
        // The whole-number form of 1000 Hz and 25 % reads back as 10000 and 250 tenths.
        Assert.Equal(0, pac8088W.SetPWMDuty(1, 0, 1000, 25));
        AssertReal(1, 0, 10000, 250);
        Assert.Equal(0, pac8088W.SetPWMDuty_Deci(1, 0, 12345, 333));
        AssertReal(1, 0, 12345, 333);
        // The float form keeps one decimal, so 1000.5f and 25.5f read back as 10005 and 255.
        Assert.Equal(0, pac8088W.SetPWMDuty_Float(1, 0, 1000.5f, 25.5f));
        AssertReal(1, 0, 10005, 255);

        // A 100 % duty is refused with -3, and the previous setting stays in force.
        Assert.Equal(-3, pac8088W.SetPWMDuty(1, 0, 1000, 100));
        AssertReal(1, 0, 10005, 255);
    }

    [Fact]
    public void StartStop_ShowInActiveState_Channel8Refused()
    {
        int[] active = new int[8];
        Assert.Equal(0, pac8088W.Init(2));
        pac8088W.SetPWMDuty(2, 1, 1000, 50);
        pac8088W.SetPWMDuty(2, 6, 1000, 50);
        Assert.Equal(0, pac8088W.PWM_Start(2, 1));
        Assert.Equal(0, pac8088W.PWM_Start(2, 6));
        // Channels 1 and 6 give 0x02 | 0x40 = 0x42, and the array holds a 1 for each running
        // channel.
        Assert.Equal(0x42, ActiveMask(2, active));
        Assert.Equal(new[] { 0, 1, 0, 0, 0, 0, 1, 0 }, active);

        Assert.Equal(0, pac8088W.PWM_Stop(2, 1));
        Assert.Equal(0x40, ActiveMask(2, active));
        Assert.Equal(new[] { 0, 0, 0, 0, 0, 0, 1, 0 }, active);
        Assert.Equal(-2, pac8088W.PWM_Start(2, 8));
    }

    [Fact]
    public void Burst_StopsByItself_ContinuousRuns()
    {
        // Setting the count mode needs Init first.
        Assert.Equal(-1, pac8088W.SetPWMCountMode(3, 0, 0));
        Assert.Equal(0, pac8088W.Init(3));
        pac8088W.SetPWMDuty(3, 0, 1000, 50);
        pac8088W.SetPWMDuty(3, 1, 1000, 50);
        // Mode 0 with a burst of 5 makes channel 0 stop by itself. Channel 1, with no count mode
        // set, still runs after 200 ms, so only 0x02 remains.
        Assert.Equal(0, pac8088W.SetPWMCountMode(3, 0, 0));
        Assert.Equal(0, pac8088W.SetBurstCount(3, 0, 5));
        pac8088W.PWM_Start(3, 0);
        pac8088W.PWM_Start(3, 1);
        Thread.Sleep(200);
        Assert.Equal(0x02, ActiveMask(3, new int[8]));
    }
}
