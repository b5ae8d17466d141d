/*
 * Checks that a normal start reaches the menu with its track and writes the statistics and
 * settings files, and that start stops with an error in the GUI when the config is missing.
 */
using System.IO;
using Xunit;

public class StartTests
{
    [Fact]
    public void startReachesMenuWithMusicAndSavesOnQuit()
    {
        string output = CTestGame.toMenu();
        Assert.Contains("Play: menu_1.mp3", output);
        Assert.NotNull(CTestGame.live<CMenuScene>());
        // statistics.dat is checked right after a load scene is created on the live manager and
        // released.
        new CLoadScene(CTestGame.live<CScenesMgr>(), null).release();
        Assert.True(File.Exists(Path.Combine(CTestGame.savePath, "statistics.dat")));
        output = CTestGame.run("quit");
        Assert.True(File.Exists(Path.Combine(CTestGame.savePath, "settings.dat")));
    }

    [Fact]
    public void missingConfigStopsTheStart()
    {
        CTestGame.start(config: false);
        CTestGame.run("frames 30");
        Assert.Null(CTestGame.live<CGame>());
        Assert.Contains("Error load config file", CTestGame.guiText());
    }
}
