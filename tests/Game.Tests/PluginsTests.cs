/*
 * Checks the plugin layer in its test, web and release modes. In test mode each plugin request
 * opens a GUI dialog. answer makes the request, finds the drawn button with the given label,
 * clicks its centre and returns the plugin's result. The dialog test checks that window ids stay
 * distinct as dialogs are released and created. The web and release tests run without dialogs; the
 * release test restores plugins and the save path in finally so later tests start from the
 * defaults.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PluginsTests
{
    static E_RESULT answer(Action request, string button, Func<E_RESULT> result)
    {
        request();
        CTestGame.run("frames 40");
        // Button text is recorded with surrounding quotes, and FindLast picks the most recently
        // drawn match when several share a label.
        Drawn found = Engine.gui.FindLast(d => d.kind == "button" && d.text == "\"" + button + "\"");
        // The rect's centre becomes a click by mirroring y against 1024, e.g. y=100 and height=40
        // give 1024 - 100 - 20 = 904.
        CTestGame.run("click " + (found.rect.x + found.rect.width / 2) + " " + (1024 - found.rect.y - found.rect.height / 2), "frames 2");
        // No window may remain after the answer, so a dialog left open fails the test here.
        Assert.DoesNotContain("window", CTestGame.guiText());
        return result();
    }

    [Fact]
    public void dialogsTakeFreeWindowIdsAndGiveThemBack()
    {
        CTestGame.start();
        CTestGame.run("frames 60", CTestGame.CONNECTION_SUCCESS, "frames 30");
        // Three dialogs are created, then the second is released and replaced, and two more are
        // added. All five live dialogs must hold distinct windowId values.
        CGuiDialog[] dialogs = { new CGuiDialog("a"), new CGuiDialog("b"), new CGuiDialog("c"), null, null };
        CTestGame.run("frames 1");
        dialogs[1].release();
        dialogs[1] = new CGuiDialog("d");
        dialogs[3] = new CGuiDialog("e");
        dialogs[4] = new CGuiDialog("f");
        CTestGame.run("frames 1");
        Assert.Equal(5, dialogs.Select(d => Peek.get<int>(d, "windowId")).Distinct().Count());
        // Text is changed on a live dialog and a frame is drawn before every dialog is released;
        // afterwards isExists must report none.
        dialogs[0].setText("g");
        CTestGame.run("frames 1");
        foreach (CGuiDialog dialog in dialogs)
        {
            dialog.release();
        }
        Assert.False(CGuiDialog.isExists());
    }

    [Fact]
    public void debugPluginsAnswerFromTheirDialogs()
    {
        CTestGame.start();
        CTestGame.run("frames 60", CTestGame.CONNECTION_SUCCESS, "frames 30");
        Assert.Equal(Plugins.E_MODE.TEST, Plugins.getMode());
        // Each line pairs a request with the button label to press and the result expected. Labels
        // differ by plugin: "No" maps to CANCEL for a purchase, and "OK" maps to SUCCESS for
        // presenting achievements.
        Assert.Equal(E_RESULT.FAIL, answer(() => Plugins.getCon().check(), "Fail", Plugins.getCon().getResult));
        Assert.Equal(E_RESULT.CANCEL, answer(() => Plugins.getMail().send("t", "th", "x"), "Cancel", Plugins.getMail().getResult));
        Assert.Equal(E_RESULT.FAIL, answer(() => Plugins.getMail().sendImage("t", "th", "x", "f", "m"), "Fail", Plugins.getMail().getResult));
        IPurchases purs = Plugins.getPurs();
        Assert.Equal(E_RESULT.CANCEL, answer(() => purs.buy("coins"), "No", purs.getResult));
        Assert.Equal(E_RESULT.SUCCESS, answer(purs.checkSupported, "Success", purs.getResult));
        Assert.Equal(E_RESULT.FAIL, answer(purs.restore, "Fail", purs.getResult));
        IFacebook fb = Plugins.getFacebook();
        Assert.Equal(E_RESULT.CANCEL, answer(() => fb.authorize("", ""), "CANCEL", fb.getResult));
        Assert.Equal(E_RESULT.SUCCESS, answer(() => fb.upload("i", "m", "n", "l"), "SUCCESS", fb.getResult));
        ISocial social = Plugins.getSocial();
        Assert.Equal(E_RESULT.FAIL, answer(social.authenticate, "FAIL", social.getResult));
        // A failed authenticate leaves isAuthenticated false; only the SUCCESS answer sets it.
        Assert.False(social.isAuthenticated());
        Assert.Equal(E_RESULT.SUCCESS, answer(social.authenticate, "SUCCESS", social.getResult));
        Assert.True(social.isAuthenticated());
        Assert.Equal(E_RESULT.FAIL, answer(() => social.reportAchiv("a", 50), "FAIL", social.getResult));
        Assert.Equal(E_RESULT.SUCCESS, answer(() => social.reportScore("s", 7), "SUCCESS", social.getResult));
        Assert.Equal(E_RESULT.SUCCESS, answer(social.presentAllAchivs, "OK", social.getResult));
        Assert.Equal(E_RESULT.FAIL, answer(social.resetAllAchivs, "FAIL", social.getResult));
        Assert.Equal(E_RESULT.FAIL, answer(() => Plugins.getTapjoy().request("app", "key"), "FAIL", Plugins.getTapjoy().getResult));
    }

    [Fact]
    public void webPluginsSendStatisticsWithoutDialogs()
    {
        // The callback changes the config parameters before start, here switching plugins to WEB.
        CTestGame.start(c => c.param.plugins = E_PLUGINS.WEB);
        CTestGame.run("frames 200");
        Assert.Equal(Plugins.E_MODE.WEB, Plugins.getMode());
        Assert.IsType<CWebConnection>(Plugins.getCon());
        Assert.DoesNotContain("window", CTestGame.guiText());
        Assert.NotNull(CTestGame.live<CMenuScene>());
        // The statistics queue is empty after 200 frames in web mode, without the connection
        // answer step that test mode needs.
        Assert.Empty(CTestGame.live<CGame>().getGan().messagesToSend);
    }

    [Fact]
    public void androidPluginsGoThroughTheJavaSide()
    {
        // Release mode moves the save path to Application.persistentDataPath; finally releases the
        // plugins and restores the test save path even if an assert fails.
        try
        {
            CTestGame.start(c => c.param.plugins = E_PLUGINS.RELEASE);
            string output = CTestGame.run("frames 200");
            Assert.Equal(Plugins.E_MODE.ANDROID, Plugins.getMode());
            Assert.IsType<CAndroidConnection>(Plugins.getCon());
            // Install and run events are logged through this mode, with values 0 and 1.
            Assert.Contains("_ANDROID' action 'System' label 'install' value '0'", output);
            Assert.Contains("_ANDROID' action 'System' label 'run' value '1'", output);
            Assert.NotNull(CTestGame.live<CMenuScene>());
            Assert.Empty(CTestGame.live<CGame>().getGan().messagesToSend);
            Assert.Equal(Application.persistentDataPath, Platform.getSavePath());
            CTestGame.run("pause");
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "settings.dat")));
            // A purchase in this mode reports FAIL right away, with no dialog and no frame run.
            Plugins.getPurs().buy("coins");
            Assert.Equal(E_RESULT.FAIL, Plugins.getPurs().getResult());
            CTestGame.run("resume", "frames 40");
            Assert.Contains("label \"Plugins: onAppResume\"", ConsoleTests.consoleText());
        }
        finally
        {
            Plugins.release();
            Platform.updateSavePath(CTestGame.savePath);
        }
    }
}
