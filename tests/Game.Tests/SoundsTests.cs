/*
 * Exercises CSoundsMgr: timing of playback after a request, a limit on simultaneous sounds,
 * waiting on distance for placed sounds, and disabling. capture swaps Console.Out to record what a
 * single call prints directly, separate from the output of the frames CTestGame runs.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class SoundsTests
{
    const string NAME = "res/s_select.wav";
    const string PLAY = "Play: s_select.wav";

    /// <summary>
    /// The old writer is restored in finally, so a throwing action cannot leave console output
    /// redirected.
    /// </summary>
    static string capture(Action action)
    {
        TextWriter old = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(old);
        }
        return output.ToString();
    }

    [Fact]
    public void queueDelaysAndRetriesAndTenSourcesLimitRestarts()
    {
        CTestGame.toMenu();
        CSoundsMgr mgr = Fwk.getSndMgr();
        // The first play prints nothing at once, stays silent for 10 frames and plays within the
        // next 10.
        Assert.Equal("", capture(() => mgr.playSound(NAME, MainCamera.getPosite2(), 0.5f)));
        Assert.DoesNotContain(PLAY, CTestGame.run("frames 10"));
        Assert.Contains(PLAY, CTestGame.run("frames 10"));
        // With the first sound counted, nine more reach ten and the eleventh returns null. After
        // 10 frames a new request succeeds and prints at once.
        for (int i = 1; i < 10; i++)
        {
            Assert.NotNull(mgr.playSound(NAME));
        }
        Assert.Null(mgr.playSound(NAME));
        CTestGame.run("frames 10");
        Assert.Contains(PLAY, capture(() => Assert.NotNull(mgr.playSound(NAME))));
    }

    [Fact]
    public void loopedAndLocatedSoundsWaitForDistanceAndDisableStopsAll()
    {
        CTestGame.toMenu();
        CSoundsMgr mgr = Fwk.getSndMgr();
        // Placed 5000 units from the camera, the looped sound stays silent for 70 frames. Once
        // setDistances(1, 10000) is applied, it plays within 40.
        Vector2 far = MainCamera.getPosite2() + new Vector2(5000, 0);
        CSound looped = null;
        Assert.Equal("", capture(() => looped = mgr.loopSound(NAME, far)));
        Assert.True(looped.isLooped());
        Assert.DoesNotContain(PLAY, CTestGame.run("frames 70"));
        mgr.setDistances(1, 10000);
        Assert.Contains(PLAY, CTestGame.run("frames 40"));

        mgr.playSound(NAME, Vector2.zero, 0.5f);
        // While disabled, playSound returns null. After enabling again, the earlier placed sound
        // does not play within 40 frames.
        mgr.setEnabled(false);
        Assert.Null(mgr.playSound(NAME));
        mgr.setEnabled(true);
        Assert.DoesNotContain(PLAY, CTestGame.run("frames 40"));
        // A new loop prints immediately, but a second loop of the same name prints nothing within
        // 70 frames.
        Assert.Contains(PLAY, capture(() => mgr.loopSound(NAME)));
        mgr.loopSound(NAME);
        Assert.DoesNotContain(PLAY, CTestGame.run("frames 70"));
    }
}
