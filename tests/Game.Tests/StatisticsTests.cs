/*
 * Writes statistics.dat fixtures and checks the GAN queue after connection checks that succeed or
 * fail: what is sent, what stays queued, how many are sent per success and how many are stored.
 */
using System.IO;
using System.Linq;
using Xunit;

public class StatisticsTests
{
    static string statsFile
    {
        get { return Path.Combine(CTestGame.savePath, "statistics.dat"); }
    }

    /// <summary>
    /// Wipes the save folder first so this file is the only save. Layout: int 0, version, count,
    /// then per record the version, "Level", "old"+i and i.
    /// </summary>
    static void writeStats(string version, int count)
    {
        if (Directory.Exists(CTestGame.savePath))
        {
            Directory.Delete(CTestGame.savePath, true);
        }
        Directory.CreateDirectory(CTestGame.savePath);
        using (BinaryWriter writer = new BinaryWriter(File.Create(statsFile)))
        {
            writer.Write(0);
            writer.Write(version);
            writer.Write(count);
            for (int i = 0; i < count; i++)
            {
                writer.Write(version);
                writer.Write("Level");
                writer.Write("old" + i);
                writer.Write(i);
            }
        }
    }

    /// <summary>
    /// Reads the record count, the third field after the leading int and version.
    /// </summary>
    static int storedCount()
    {
        using (BinaryReader reader = new BinaryReader(File.OpenRead(statsFile)))
        {
            reader.ReadInt32();
            reader.ReadString();
            return reader.ReadInt32();
        }
    }

    static CGan gan()
    {
        return CTestGame.live<CGame>().getGan();
    }

    [Fact]
    public void eventsAreSentAfterTheConnectionCheckSucceeds()
    {
        CTestGame.start();
        // After a successful check the queue is empty and install, run and dispatch are logged.
        // The file saved on pause holds 0 records.
        CTestGame.run("frames 60", CTestGame.CONNECTION_SUCCESS, "frames 30");
        Assert.Empty(gan().messagesToSend);
        string console = ConsoleTests.consoleText();
        Assert.Contains("GAN: category 'unknown_ANDROID' action 'System' label 'install' value '0'", console);
        Assert.Contains("GAN: category 'unknown_ANDROID' action 'System' label 'run' value '1'", console);
        Assert.Contains("GAN: dispatch", console);
        CTestGame.run("pause");
        Assert.Equal(0, storedCount());
    }

    [Fact]
    public void failedCheckKeepsTheQueueAndSendsAtMostHundred()
    {
        CTestGame.start();
        // After a failed check, install and run stay queued, nothing is logged and 2 records are
        // already stored.
        CTestGame.run("frames 60", CTestGame.CONNECTION_FAIL, "frames 30");
        Assert.Equal(new[] { "install", "run" }, gan().messagesToSend.Select(m => m.property));
        Assert.DoesNotContain("GAN:", ConsoleTests.consoleText());
        Assert.Equal(2, storedCount());

        CTestGame.start(keepSave: true);
        // A second start keeping the save adds only another run; install is not queued again.
        CTestGame.run("frames 60", CTestGame.CONNECTION_FAIL, "frames 30");
        Assert.Equal(new[] { "install", "run", "run" }, gan().messagesToSend.Select(m => m.property));

        // 250 stored records plus update and run make 252. One success sends 100, leaving 152,
        // which start at old100 and have update second to last.
        writeStats("0.9_ANDROID", 250);
        CTestGame.start(keepSave: true);
        CTestGame.run("frames 60", CTestGame.CONNECTION_SUCCESS, "frames 30");
        Assert.Equal(152, gan().messagesToSend.Count);
        Assert.Equal("old100", gan().messagesToSend.First.Value.property);
        Assert.Equal("update", gan().messagesToSend.Last.Previous.Value.property);
        // Adding get_the_game makes 153; another success sends 100, leaving 53 with the new event
        // last.
        gan().get_game();
        CTestGame.run("frames 60", CTestGame.CONNECTION_SUCCESS, "frames 30");
        Assert.Equal(53, gan().messagesToSend.Count);
        Assert.Equal("get_the_game", gan().messagesToSend.Last.Value.property);
    }

    [Fact]
    public void storedQueueIsCutAtTheLimit()
    {
        // 25010 stored records plus the new run give 25011 in memory, but only 25000 are written
        // back.
        writeStats("unknown_ANDROID", 25010);
        CTestGame.start(keepSave: true);
        CTestGame.run("frames 30");
        Assert.Equal(25011, gan().messagesToSend.Count);
        Assert.Equal(25000, storedCount());
    }
}
