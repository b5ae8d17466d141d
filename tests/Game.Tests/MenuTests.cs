/*
 * Drives the main menu through scripted input passed to CTestGame.run, such as clicks, drags, key
 * presses, pause/resume and frame steps. It then checks the returned output text, the live
 * objects, the saved files and the queued statistics. Peek holds helpers that reach into objects
 * and output: reading non-public fields by reflection, counting substring occurrences and counting
 * queued statistic messages by property. The menu helper brings the game to the menu and answers
 * the connection check, so each test starts from the same state. savedSound reads settings.dat at
 * a fixed offset, so these tests depend on an int and a string coming before the two sound flags.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public static class Peek
{
    /// <summary>
    /// Walks from the runtime type up through each base type, searching only the fields each level
    /// declares, so private fields of a base class are found too. Throws MissingFieldException when
    /// the chain ends without a match; the cast throws if the field holds something other than T.
    /// </summary>
    public static T get<T>(object obj, string name)
    {
        for (Type t = obj.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (f != null)
            {
                return (T)f.GetValue(obj);
            }
        }
        throw new MissingFieldException(name);
    }

    public static void start(bool keepSave = false)
    {
        CTestGame.start(keepSave: keepSave);
    }

    public static int count(string text, string part)
    {
        // Splitting on part yields one more piece than there are occurrences, e.g. "xax" split on
        // "x" gives ["", "a", ""], so 3 - 1 = 2.
        return text.Split(part).Length - 1;
    }

    /// <summary>
    /// Only messages still waiting in the live game's send queue are counted, matched on their
    /// property; messages already sent are not included.
    /// </summary>
    public static int events(string name)
    {
        int n = 0;
        foreach (CGan.CStatisticMessage m in CTestGame.live<CGame>().getGan().messagesToSend)
        {
            n += m.property == name ? 1 : 0;
        }
        return n;
    }
}

public class MenuTests
{
    const string READ = "click 384 234";
    const string GET_GAME = "click 384 119";
    const string SOUND = "click 724 59";

    static string menu()
    {
        CTestGame.toMenu();
        // Returns only the output produced after the connection answer, so callers see none of the
        // start-up text.
        return CTestGame.run(CTestGame.CONNECTION_SUCCESS, "frames 5");
    }

    [Fact]
    public void readSwitchesToComicsWithItsMusic()
    {
        CTestGame.toMenu();
        // Read is clicked before the connection check is answered, and the menu scene must stay
        // live.
        CTestGame.run(READ, "frames 5");
        Assert.NotNull(CTestGame.live<CMenuScene>());
        // The press starts on the Read button but is released 366 pixels lower, and this drag must
        // not count as a click.
        CTestGame.run(CTestGame.CONNECTION_SUCCESS, "frames 5", "down 384 234", "move 384 600", "up 384 600", "frames 5");
        Assert.NotNull(CTestGame.live<CMenuScene>());
        // 100 frames give the switch to the comics scene time to finish, and the menu track must
        // be started exactly once in that span.
        string output = CTestGame.run(READ, "frames 100");
        Assert.Null(CTestGame.live<CMenuScene>());
        Assert.NotNull(CTestGame.live<CComicsScene>());
        Assert.Equal(1, Peek.count(output, "Play: menu_1.mp3"));
        // After a stop, looping the same file twice in a row must still lead to playback in the
        // following frames.
        Fwk.getMusMgr().stop();
        Fwk.getMusMgr().loop("res/menu_1.mp3");
        Fwk.getMusMgr().loop("res/menu_1.mp3");
        Assert.Contains("Play: menu_1.mp3", CTestGame.run("frames 5"));
    }

    [Fact]
    public void getTheGameSendsOneEventAndOpensTheMarket()
    {
        menu();
        // The store link opens on both clicks, but the get_the_game event must be queued only
        // once.
        string output = CTestGame.run(GET_GAME, "frames 5", GET_GAME, "frames 5");
        Assert.Equal(2, Peek.count(output, "OpenURL: market://details?id=com.torvazo.goaldefense"));
        Assert.Equal(1, Peek.events("get_the_game"));
    }

    [Fact]
    public void facebookAndTwitterOpenTheirPages()
    {
        menu();
        // Each expected URL ends with "\n" in the asserts, so a longer URL sharing the same prefix
        // would not match.
        string output = CTestGame.run("click 53 140", "frames 5", "click 53 59", "frames 5");
        Assert.Contains("OpenURL: http://www.facebook.com/GoalDefense\n", output);
        Assert.Contains("OpenURL: https://twitter.com/GoalDefense\n", output);
    }

    static bool[] savedSound()
    {
        // Skips a leading int and a string, then reads two consecutive flags; the tests compare
        // both as a pair, so their order does not matter here.
        using (BinaryReader reader = new BinaryReader(File.OpenRead(Path.Combine(CTestGame.savePath, "settings.dat"))))
        {
            reader.ReadInt32();
            reader.ReadString();
            return new bool[] { reader.ReadBoolean(), reader.ReadBoolean() };
        }
    }

    [Fact]
    public void soundButtonTurnsSoundAndMusicOffAndOnAndIsSaved()
    {
        menu();
        // "pause" is what writes settings.dat here, so the file can be checked right after the
        // toggle.
        string output = CTestGame.run(SOUND, "frames 5", "pause");
        Assert.False(Fwk.getSndMgr().isEnabled() || Fwk.getMusMgr().isEnabled());
        Assert.Equal(new bool[] { false, false }, savedSound());
        // Turning sound back on plays nothing at once and shows a "loading..." message. After 30
        // frames the menu track plays, the message is gone and both flags are saved as true.
        output = CTestGame.run(SOUND);
        Assert.DoesNotContain("Play:", output);
        Assert.Equal("loading...", Peek.get<CStaticText>(CTestGame.live<CMessage>(), "text").getText());
        output = CTestGame.run("frames 30", "quit");
        Assert.Contains("Play: menu_1.mp3", output);
        Assert.Null(CTestGame.live<CMessage>());
        Assert.Equal(new bool[] { true, true }, savedSound());

        // Restarts with the save kept, turns sound off and quits, then restarts again. The off
        // state must come back from settings: no menu track, the button at frame 11 (read by
        // reflection) and music disabled.
        Peek.start(true);
        CTestGame.run("frames 200", CTestGame.CONNECTION_SUCCESS, "frames 5", SOUND, "frames 5", "quit");
        Peek.start(true);
        output = CTestGame.run("frames 200");
        Assert.DoesNotContain("Play: menu_1.mp3", output);
        CMainMenu mainMenu = CTestGame.live<CMainMenu>();
        Assert.Equal(11, Peek.get<int>(Peek.get<CScaleButton>(mainMenu, "btnSound"), "curFrame"));
        Assert.False(Fwk.getMusMgr().isEnabled());
    }

    [Fact]
    public void escapeAsksToExitAndYesQuits()
    {
        menu();
        // The first Escape opens the exit prompt and a second Escape closes it without quitting.
        CTestGame.run("key Escape", "frames 3");
        Assert.Equal("do you want to exit?", Peek.get<CStaticText>(CTestGame.live<CMessage>(), "text").getText());
        CTestGame.run("key Escape", "frames 3");
        Assert.Null(CTestGame.live<CMessage>());
        // Clicking at 474,475 on the prompt dismisses it and leaves Engine.quit false.
        CTestGame.run("key Escape", "frames 3", "click 474 475", "frames 3");
        Assert.Null(CTestGame.live<CMessage>());
        Assert.False(Engine.quit);
        // Sound is switched off before the real exit, so the saved flags show that settings are
        // written on quit.
        CTestGame.run(SOUND, "frames 5", "key Escape", "frames 3");
        // Clicking at 294,475 on the prompt quits, prints "Quit" and removes the live game.
        string output = CTestGame.run("click 294 475", "frames 3");
        Assert.Contains("Quit", output);
        Assert.Equal(new bool[] { false, false }, savedSound());
        Assert.True(Engine.quit);
        Assert.Null(CTestGame.live<CGame>());
    }

    [Fact]
    public void pauseSavesAndResumeChecksTheScreen()
    {
        menu();
        string log = Path.Combine(CTestGame.savePath, "log");
        // statistics.dat is deleted so the pause can prove it writes the file again; settings.dat
        // must not exist yet because menu() never paused.
        File.Delete(Path.Combine(CTestGame.savePath, "statistics.dat"));
        Assert.False(File.Exists(Path.Combine(CTestGame.savePath, "settings.dat")));
        CTestGame.run("pause");
        Assert.True(File.Exists(Path.Combine(CTestGame.savePath, "settings.dat")));
        Assert.True(File.Exists(Path.Combine(CTestGame.savePath, "statistics.dat")));
        // The log is still absent 25 frames after resume and appears within 10 more, reporting no
        // texture crash and keeping the same scenes manager.
        CTestGame.run("resume", "frames 25");
        Assert.False(File.Exists(log));
        CScenesMgr scenes = CTestGame.live<CScenesMgr>();
        CTestGame.run("frames 10");
        Assert.Contains("textures crash = False", File.ReadAllText(log));
        Assert.Same(scenes, CTestGame.live<CScenesMgr>());

        File.Delete(log);
        // In the second pass a click at 20,20 comes before pause and resume. Afterwards the
        // console is showing and the log reports a texture crash.
        CTestGame.run("click 20 20", "pause", "resume", "frames 40");
        Assert.True(Fwk.getCsl().isShowed());
        Assert.Contains("textures crash = True", File.ReadAllText(log));
        // After another click and 250 frames, a new scenes manager must exist with the menu scene
        // and its track playing again.
        string output = CTestGame.run("click 20 20", "frames 250");
        Assert.NotSame(scenes, CTestGame.live<CScenesMgr>());
        Assert.Contains("Play: menu_1.mp3", output);
        Assert.NotNull(CTestGame.live<CMenuScene>());
    }
}
