/*
 * Tests the debug console: answers to typed commands, commands from the config that run at
 * startup, opening on its own on warnings and errors, showing the previous log after a restart,
 * exceptions thrown inside a frame, and the release console. A tap at (25, 25) toggles the console
 * and a tap at (713, 25) submits the typed line. Replies are read from the GUI draw list through
 * CTestGame.guiText.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Xunit;

public class ConsoleTests
{
    /// <summary>
    /// Unlike CTestGame.toMenu, this neither runs 200 frames nor checks whether the console is
    /// showing, so tests can start with the console already open.
    /// </summary>
    internal static void toMenu()
    {
        CTestGame.start();
        CTestGame.run("frames 60", CTestGame.CONNECTION_SUCCESS, "frames 100");
    }

    /// <summary>
    /// The tap at (25, 25) toggles the console, so it is sent only when the console is hidden;
    /// otherwise it would close it.
    /// </summary>
    internal static string consoleText()
    {
        if (!Fwk.getCsl().isShowed())
        {
            CTestGame.run("click 25 25");
        }
        return CTestGame.guiText();
    }

    /// <summary>
    /// Runs "clear" first so the returned text holds mostly this command's reply, then waits 35
    /// frames for it to be drawn.
    /// </summary>
    static string enter(string command)
    {
        CTestGame.run("type clear", "click 713 25", "type " + command, "click 713 25", "frames 35");
        return CTestGame.guiText();
    }

    [Fact]
    public void typedCommandsAreAnsweredAndConfigCommandsRunAtStart()
    {
        // "plugins" and "nothing" come from the config's commands list, so their replies can only
        // be on screen if config commands run at startup.
        CTestGame.start(c => { c.commands.AddLast("plugins"); c.commands.AddLast("nothing"); });
        CTestGame.run("frames 60", CTestGame.CONNECTION_SUCCESS, "frames 100");
        string text = consoleText();
        Assert.Contains("\" > Mode: TEST\"", text);
        Assert.Contains("\" > Unknown command 'nothing'\"", text);
        // Each row pairs a command with a substring its reply must contain; for example, "canurl"
        // with an argument answers, but "canurl" alone is reported as unknown.
        string[,] replies = {
            { "help", " > canurl - can open url" }, { "fps", "FPS: " }, { "chcpu", " > Current fastCpu: False" },
            { "config", " > Plugins: DEBUG" }, { "objects", " > CGame#" }, { "system", " > processorCount: " },
            { "plugins", " > Mode: TEST" }, { "service", " > Bundle Version: unknown" },
            { "datapath", " > Application data folder: " + CTestGame.dataPath },
            { "savepath", " > Application save folder: " + CTestGame.savePath }, { "screen", " > render width = 768" },
            { "dimming", " > dimming enabled = True" }, { "canurl http://a.b", " > Can open url: 'http://a.b' = False" },
            { "canurl", " > Unknown command 'canurl'" }, { "lang", " > language: en" }, { "video", " > video mem: " },
            { "mem", " > all mem: " }, { "resources", "@x@/gui.png" }, { "restime", " > time manager set to 'True'" },
            { "imgsize", " > images size manager set to 'True'" }, { "materials", " > Materials:" },
            { "meshes", " > Meshes:" }, { "chars", " > Chars:" }, { "fonts", " > max chars: 96" },
            { "Bogus", " > Unknown command 'Bogus'" } };
        for (int i = 0; i < replies.GetLength(0); i++)
        {
            Assert.Contains(replies[i, 1], enter(replies[i, 0]));
        }
        // After clear, no reply line prefixed with " > " remains.
        Assert.DoesNotContain("\" > ", enter("clear"));
        CTestGame.run("click 25 25");
        Assert.False(Fwk.getCsl().isShowed());
        // The console is opened again so quit can be typed; its shutdown text goes to stdout,
        // which run captures.
        string output = CTestGame.run("click 25 25", "type quit", "click 713 25");
        Assert.Contains("DebugNums after Quit:", output);
        Assert.Contains("Quit", output);
    }

    [Fact]
    public void consoleOpensOnProblemsAndWithThePreviousLog()
    {
        // A plain message leaves the console closed, while a warning or an error opens it.
        toMenu();
        Fwk.message("note");
        Assert.False(Fwk.getCsl().isShowed());
        Fwk.warning("careful");
        Assert.True(Fwk.getCsl().isShowed());
        CTestGame.run("click 25 25");
        Fwk.error("broken");
        Assert.True(Fwk.getCsl().isShowed());
        Assert.Contains("#FF0000FF \"broken\"", CTestGame.run("frames 2", "screen"));
        // After 1100 messages the fifth record is m1095, not an early message, so the record list
        // does not keep everything from the first message on.
        for (int i = 0; i < 1100; i++)
        {
            Fwk.message("m" + i);
        }
        LinkedList<CRecord> records = Peek.get<LinkedList<CRecord>>(Fwk.getCsl(), "records");
        Assert.Equal(" > m1095", records.First.Next.Next.Next.Next.Value.str);

        // Restarting with keepSave leaves the previous log file in place. The console then shows
        // it under PREVIOUS LOG and holds back creating CGame until the console is closed, after
        // which the log file is empty.
        CTestGame.start(keepSave: true);
        CTestGame.run("frames 60");
        Assert.True(Fwk.getCsl().isShowed());
        Assert.Null(CTestGame.live<CGame>());
        string text = CTestGame.guiText();
        Assert.Contains("\" > PREVIOUS LOG:\"", text);
        Assert.Contains("label \"careful\"", text);
        CTestGame.run("click 25 25", "frames 60");
        Assert.NotNull(CTestGame.live<CGame>());
        Assert.Empty(File.ReadAllBytes(Path.Combine(CTestGame.savePath, "log")));
    }

    [Fact]
    public void exceptionInAFrameIsLoggedAndStopsTheGame()
    {
        toMenu();
        Assert.Contains("camera Main Camera depth -1: 9 draws", CTestGame.run("screen"));
        CTestGame.run("click 25 25", "type multiexc", "click 713 25", "frames 3");
        Assert.True(Fwk.isExceptionExists());
        Assert.Contains("IndexOutOfRangeException", consoleText());
        string log = Encoding.UTF8.GetString(File.ReadAllBytes(Path.Combine(CTestGame.savePath, "log")));
        Assert.Contains("Exception!\nMessage: System.IndexOutOfRangeException", log);
        Assert.Contains("camera Main Camera depth -1: 0 draws", CTestGame.run("click 25 25", "frames 5", "screen"));
    }

    [Fact]
    public void releaseConfigPrintsAndHasNoDebugConsole()
    {
        CTestGame.start(c => c.debugEnable = false);
        string output = CTestGame.run("frames 60", CTestGame.CONNECTION_SUCCESS, "frames 30");
        Assert.IsType<CReleaseConsole>(Fwk.getCsl());
        Assert.IsType<CReleaseLogger>(Fwk.getLog());
        Assert.Null(CTestGame.live<CDebugConsole>());
        Assert.Contains("Message: GAN: dispatch", output);
        Fwk.error("broken");
        Assert.False(File.Exists(Path.Combine(CTestGame.savePath, "log")));
    }
}
