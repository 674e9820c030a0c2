/*
 * Tests sync groups, hardware-trigger settings and digital-input reads, each on its own slot.
 * Channels marked with SetSyncChannel start and stop together through Sync_Start and Sync_Stop.
 * GetDI reports the byte given in the I8088W_DI environment variable as a value and as eight bits.
 */
using System.Runtime.InteropServices;
using pac8088WNet;
using Xunit;

public class SyncTriggerDiTests
{
    // .NET's Environment.SetEnvironmentVariable does not reach the native getenv on Linux.
    [DllImport("libc")]
    static extern int setenv(string name, string value, int overwrite);

    /// <summary>
    /// Checks that GetSyncChannel fills the caller's array instead of replacing it, and returns its
    /// first element as the channel's setting.
    /// </summary>
    static short Sync(int slot, int ch)
    {
        short[] syc = new short[8], mine = syc;
        Assert.Equal(0, pac8088W.GetSyncChannel(slot, ch, ref syc));
        Assert.Same(mine, syc);
        return syc[0];
    }

    [Fact]
    public void SyncGroup_StartsAndStopsItsChannelsOnly()
    {
        Assert.Equal(0, pac8088W.Init(4));
        Assert.Equal(0, pac8088W.SetSyncChannel(4, 0, 1));
        Assert.Equal(0, pac8088W.SetSyncChannel(4, 5, 1));
        Assert.Equal(-2, pac8088W.SetSyncChannel(4, 8, 1));
        // Channel 5 reads 1 as set, and channel 2, never set, reads 0.
        Assert.Equal((1, 0), (Sync(4, 5), Sync(4, 2)));

        Assert.Equal(0, pac8088W.Sync_Start(4));
        // Only the grouped channels 0 and 5 start, giving 0x01 | 0x20 = 0x21.
        Assert.Equal(0x21, PwmTests.ActiveMask(4, new int[8]));
        Assert.Equal(0, pac8088W.Sync_Stop(4));
        Assert.Equal(0, PwmTests.ActiveMask(4, new int[8]));
    }

    [Fact]
    public void HardwareTrigger_ReadsBack_Channel8Refused()
    {
        int trig = 0;
        Assert.Equal(0, pac8088W.Init(5));
        foreach (int set in new[] { 1, 2 })
        {
            // Each value, 1 then 2, must read back unchanged.
            Assert.Equal(0, pac8088W.SetHardwareTrigChannel(5, 3, set));
            Assert.Equal(0, pac8088W.GetHardwareTrigChannel(5, 3, ref trig));
            Assert.Equal(set, trig);
        }
        Assert.Equal(-2, pac8088W.SetHardwareTrigChannel(5, 8, 1));
    }

    [Fact]
    public void GetDI_ReadsI8088W_DI_NeedsInit()
    {
        int diVal = 0;
        int[] bits = new int[8];
        setenv("I8088W_DI", "0xA5", 1);
        // GetDI returns -1 until the slot is initialized.
        Assert.Equal(-1, pac8088W.GetDI(6, ref diVal, bits));
        Assert.Equal(0, pac8088W.Init(6));
        Assert.Equal(0, pac8088W.GetDI(6, ref diVal, bits));
        Assert.Equal(165, diVal);
        // 0xA5 is 165, binary 10100101, so the bits from bit 0 up read 1,0,1,0,0,1,0,1.
        Assert.Equal(new[] { 1, 0, 1, 0, 0, 1, 0, 1 }, bits);
    }
}
