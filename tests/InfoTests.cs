/*
 * Tests the version and date queries and the slot rules of Init. Firmware reads -1 until the slot
 * is initialized, and Init accepts slot 0 but refuses slot 8.
 */
using System;
using System.Globalization;
using System.IO;
using pac8088WNet;
using Xunit;

// The stand-in's state is shared by the process: each test uses a slot of its own.
public class InfoTests
{
    [Fact]
    public void Versions_And_LibDate_FirmwareNeedsInit()
    {
        Assert.True(pac8088W.LibVersion() > 0);
        // Collapsing double spaces lets a space-padded day match the single "d" of the parse
        // format.
        string date = pac8088W.LibDate().TrimEnd('\0').Replace("  ", " ");
        // The reported build date must equal the last-write date of the native library beside the
        // tests.
        DateTime built = File.GetLastWriteTime(Path.Combine(AppContext.BaseDirectory, "libpac_i8088W.dll.so"));
        Assert.Equal(built.Date, DateTime.ParseExact(date, "MMM d yyyy HH:mm:ss", CultureInfo.InvariantCulture).Date);

        Assert.Equal(-1, pac8088W.FirmwareVersion(7));
        Assert.Equal(0, pac8088W.Init(7));
        Assert.True(pac8088W.FirmwareVersion(7) > 0);
    }

    [Fact]
    public void Init_TakesSlots0To7()
    {
        Assert.Equal(0, pac8088W.Init(0));
        Assert.Equal(-1, pac8088W.Init(8));
    }
}
