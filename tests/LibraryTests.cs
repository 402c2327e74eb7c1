/*
 * Checks the small helpers in process. Version is tested for parsing, padding and comparison
 * against the static VersionContainer.LocalVersion, and Histogram for how it spreads samples over
 * bins. JsonHelper is tested for its wrapped arrays, and Logging.Logger for its console lines,
 * stack-trace setting and crash file.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The small libraries: Version, Histogram, JsonHelper and the Logging library.
public class LibraryTests
{
    [Fact]
    public void VersionParsesDefaultsAndPadsTheBuild()
    {
        // The build prints as five digits. A missing minor becomes 0 and a missing build becomes
        // 1, a fourth part is dropped, and a part that is not a number throws.
        Assert.Equal("2.3.00004", new Version("2.3.4").ToString());
        Assert.Equal("2.0.00001", new Version("2").ToString());
        Assert.Equal("2.3.00001", new Version("2.3").ToString());
        Assert.Equal("1.2.00003", new Version("1.2.3.9").ToString());
        Assert.Throws<FormatException>(() => new Version("1.x"));
    }

    [Fact]
    public void VersionUpdatesCompareWithTheLocalVersion()
    {
        // LocalVersion is static, so this value is shared with anything else in the process that
        // reads it.
        VersionContainer.LocalVersion = new Version(2, 3, 10);
        Assert.True(VersionController.MajorUpdate(new Version(3, 0, 0)));
        Assert.False(VersionController.MajorUpdate(new Version(2, 9, 0)));
        Assert.True(VersionController.MinorUpdate(new Version(2, 5, 0)));
        // A higher minor under a lower major is older.
        Assert.False(VersionController.MinorUpdate(new Version(1, 5, 0)));
        // Only a higher minor counts here: 2.3.99 against 2.3.10 differs in the build alone.
        Assert.False(VersionController.MinorUpdate(new Version(2, 3, 99)));

        Version before = VersionContainer.LocalVersion;
        Version after = VersionController.IncreaseBuild();
        Assert.Equal("2.3.00011", after.ToString());
        Assert.Same(after, VersionContainer.LocalVersion);
        // IncreaseBuild leaves the old object at build 10 and stores a new one with build 11.
        Assert.Equal(10, before.Build);
    }

    [Fact]
    public void HistogramSpreadsSamplesOverNeighbouringBins()
    {
        var h = new Histogram(1f, 2, 2f, false);
        h.AddSample(1f);
        // Each bin prints its share in percent, five characters wide, separated by " | ". The
        // sample 1 is split 50/50 over the last two of the four bins, and the estimated mean still
        // comes out at 1.
        Assert.Equal("    0 |     0 |    50 |    50", h.ToString());
        Assert.Equal(1f, h.EstimatedMean, 3);
    }

    [Fact]
    public void HistogramKeepsNegativeBinsApartAndPutsAnInsideSampleInOneBin()
    {
        var h = new Histogram(2f, 2, 0.5f, false);
        h.AddSample(-3f);
        Assert.Equal("  100 |     0 |     0 |     0", h.ToString());
        Assert.Equal(-3f, h.EstimatedMean, 3);
    }

    [Fact]
    public void HistogramAddsBinsByDoublingOnlyWhenAllowed()
    {
        var grows = new Histogram(1f, 2, 0.5f, true);
        grows.AddSample(5.5f);
        // Ten parts split on '|' means ten bins after the histogram grew to reach 5.5.
        Assert.Equal(10, grows.ToString().Split('|').Length);
        Assert.Equal(5.5f, grows.EstimatedMean, 3);

        var fixedSize = new Histogram(1f, 2, 0.5f, false);
        fixedSize.AddSample(5.5f);
        // Without growth the out-of-range sample is dropped, so every bin stays at 0 and the mean
        // is 0.
        Assert.Equal("    0 |     0 |     0 |     0", fixedSize.ToString());
        Assert.Equal(0f, fixedSize.EstimatedMean);
    }

    [Fact]
    public void JsonHelperWrapsArraysInItems()
    {
        string json = JsonHelper.ToJson(new[] { 1, 2 });
        // The array is wrapped in an object under "Items", and FromJson unwraps it again.
        Assert.Equal("{\"Items\":[1,2]}", json);
        Assert.Equal(new[] { 1, 2 }, JsonHelper.FromJson<int>(json));
    }

    [Fact]
    public void LoggerSetsTheStackTraceTypeAndKeepsOnlyTheLatestCrash()
    {
        var output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            Logging.Logger.Log("plain");
            // Log leaves the type at ScriptOnly and LogError switches it to Full; each message
            // reaches the console with its "log: " or "error: " prefix.
            Assert.Equal(StackTraceLogType.ScriptOnly, Application.stackTraceLogType);
            Logging.Logger.LogError("bad");
            Assert.Equal(StackTraceLogType.Full, Application.stackTraceLogType);
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("log: plain", output.ToString());
        Assert.Contains("error: bad", output.ToString());

        Logging.Logger.LogCrash("first");
        Logging.Logger.LogCrash("second");
        // crash.txt lies in the working directory and each LogCrash overwrites it, so only the
        // second message is left.
        Assert.Equal("second", File.ReadAllText("crash.txt").Trim());
    }
}
