/*
 * Drives DiskLogicalProvider through its public collect path and through a subclass that can swap
 * in a failing or fixed query, a fixed or failing encrypted-volume set, or one unreadable drive.
 * Every DataClass handed to the collector is recorded. Tests that keep the base queries expect a
 * drive named "/" that reads as unencrypted unless the set names it. The last test checks the line
 * format Program writes.
 */
using IXVEVO.TouchpointAnalyticsClient;
using IXVEVO.TouchpointAnalyticsClient.Commons.Interfaces;
using IXVEVO.TouchpointAnalyticsClient.Commons.Objects;
using IXVEVO.TouchpointAnalyticsClient.DataClasses.DiskLogical;
using IXVEVO.TouchpointAnalyticsClient.Providers.DiskLogical;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

public class DiskLogicalProviderTests
{
    /// <summary>
    /// Casts each record, so any DataClass other than DiskLogicalDataClass fails the test with an
    /// InvalidCastException.
    /// </summary>
    private class Recorder : IDataClassCollector
    {
        public readonly List<DiskLogicalDataClass> Collected = new List<DiskLogicalDataClass>();

        public void Collect(DataClass dataClass)
        {
            Collected.Add((DiskLogicalDataClass)dataClass);
        }
    }

    /// <summary>
    /// Each hook left null falls back to the base behaviour, so a test changes only the step it
    /// sets; Detect exposes the protected change filter.
    /// </summary>
    private class TestProvider : DiskLogicalProvider
    {
        public Func<ProviderDataQuery> Query;
        public Func<HashSet<string>> Encrypted;
        public string Unreadable;

        protected override ProviderDataQuery GetWmiQuery()
        {
            return Query != null ? Query() : base.GetWmiQuery();
        }

        protected override HashSet<string> GetEncryptedVolumes()
        {
            return Encrypted != null ? Encrypted() : base.GetEncryptedVolumes();
        }

        /// <summary>
        /// Throwing for one named drive lets a test make a single volume fail while the others read
        /// normally.
        /// </summary>
        protected override bool VolumeIsEncrypted(string name, HashSet<string> volumes)
        {
            if (name == Unreadable)
            {
                throw new IOException("unreadable");
            }
            return base.VolumeIsEncrypted(name, volumes);
        }

        public void Detect(List<DiskLogicalDataClass> dataClasses, IDataClassCollector collector)
        {
            CollectDetectableDataClasses(dataClasses, collector);
        }
    }

    /// <summary>
    /// Each call uses a new ProviderStateFile and recorder, so the results of separate calls don't
    /// mix.
    /// </summary>
    private static List<DiskLogicalDataClass> Collect(DiskLogicalProvider provider)
    {
        var recorder = new Recorder();
        provider.CollectNewDataClasses(new ProviderStateFile(), recorder);
        return recorder.Collected;
    }

    [Fact]
    public void CollectsEachDriveInWholeMegabytes()
    {
        var root = Collect(new DiskLogicalProvider()).Single(d => d.LogicalID == "/");
        // Size is expected in whole megabytes by integer division: 1,610,612,736 bytes gives 1536,
        // and any part megabyte is dropped.
        Assert.Equal(new DriveInfo("/").TotalSize / 1024 / 1024, root.Size);
        Assert.Equal("detected", root.Detected);
        Assert.False(root.Encryption);
    }

    [Fact]
    public void MarksDrivesInTheEncryptedSet()
    {
        var drives = Collect(new TestProvider { Encrypted = () => new HashSet<string> { "/" } });
        Assert.True(drives.Single(d => d.LogicalID == "/").Encryption);
        Assert.All(drives.Where(d => d.LogicalID != "/"), d => Assert.False(d.Encryption));
    }

    [Fact]
    public void QueryFailureCollectsNothingAndEncryptedSetFailureReportsUnencrypted()
    {
        // The unknown class makes the ProviderDataQuery constructor throw inside GetWmiQuery; the
        // provider is expected to absorb this and collect nothing.
        Assert.Empty(Collect(new TestProvider { Query = () => new ProviderDataQuery("SELECT * FROM Win32_Missing") }));
        // A failing encrypted-set lookup must not drop drives: the count matches a normal run and
        // each drive reads as unencrypted.
        var drives = Collect(new TestProvider { Encrypted = () => throw new IOException("no volumes") });
        Assert.Equal(Collect(new DiskLogicalProvider()).Count, drives.Count);
        Assert.All(drives, d => Assert.False(d.Encryption));
    }

    [Fact]
    public void SkipsOnlyTheDriveThatFailsToRead()
    {
        var drives = Collect(new TestProvider { Unreadable = "/" });
        Assert.DoesNotContain(drives, d => d.LogicalID == "/");
        // Exactly one fewer drive than a normal run shows that the failure stays confined to "/".
        Assert.Equal(Collect(new DiskLogicalProvider()).Count - 1, drives.Count);
    }

    [Fact]
    public void HandsOnOnlyNewOrChangedDataClasses()
    {
        DiskLogicalDataClass Drive(long freeSpace) => new DiskLogicalDataClass
        {
            DateTime = DateTime.Now, Detected = "detected", LogicalID = "/", Size = 1536, FreeSpace = freeSpace
        };
        var provider = new TestProvider();
        var recorder = new Recorder();
        // The second call repeats the first record, possibly with a different DateTime, and is
        // expected to be dropped; the third changes FreeSpace from 100 to 99 and is handed on,
        // giving [100, 99].
        provider.Detect(new List<DiskLogicalDataClass> { Drive(100) }, recorder);
        provider.Detect(new List<DiskLogicalDataClass> { Drive(100) }, recorder);
        provider.Detect(new List<DiskLogicalDataClass> { Drive(99) }, recorder);
        Assert.Equal(new long[] { 100, 99 }, recorder.Collected.Select(d => d.FreeSpace));
    }

    [Fact]
    public void ProgramPrintsKeyVersionAndNumericJson()
    {
        var output = new StringWriter();
        var console = Console.Out;
        // Console.Out is swapped for a StringWriter and restored in finally, so a failing Collect
        // doesn't leave later output captured.
        Console.SetOut(output);
        try
        {
            new Program().Collect(new DiskLogicalDataClass { Detected = "detected", LogicalID = "/", Size = 1536 });
        }
        finally
        {
            Console.SetOut(console);
        }
        var line = output.ToString().Trim();
        // Expects key, then version, then JSON whose property names are numbers rather than member
        // names, holding the values set above.
        Assert.StartsWith("7.10 1.2 {", line);
        Assert.Contains("\"3\":\"/\"", line);
        Assert.Contains("\"7\":1536", line);
    }
}
