/*
 * Drives the comics scene through player commands and checks its page and menu state by reading
 * private fields through Peek. Each test enters the scene through comics(), which first resets the
 * game to the menu. page() turns the first page image's X position into a page index. drag and
 * slide generate the touch sequences for page swipes and the page slider.
 */
using System.Collections;
using Xunit;

public class ComicsTests
{
    /// <summary>
    /// A tap near the bottom-right corner of the 768x1024 screen; the tests show it puts the scene
    /// into MENU.
    /// </summary>
    const string CORNER = "click 740 1000";

    /// <summary>
    /// Connects, taps the comics entry at (384, 234), and waits 100 frames for the scene to open;
    /// returns null if no live scene exists.
    /// </summary>
    static CComicsScene comics()
    {
        CTestGame.toMenu();
        CTestGame.run(CTestGame.CONNECTION_SUCCESS, "frames 5", "click 384 234", "frames 100");
        return CTestGame.live<CComicsScene>();
    }

    /// <summary>
    /// The pages scroll as one strip, so the first image's X is minus the index times the screen
    /// width; for example, X = -1536 with width 768 gives page 2.
    /// </summary>
    static float page(CComicsScene scene)
    {
        return -((CImage)Peek.get<ArrayList>(scene, "pages")[0]).getPositeX() / Render.getWidth();
    }

    /// <summary>
    /// Sends a complete touch at y 500 through a midpoint, such as 600 → 450 → 300, then waits 30
    /// frames so the snap animation finishes before page() is read.
    /// </summary>
    static void drag(int from, int to)
    {
        CTestGame.run("down " + from + " 500", "move " + (from + to) / 2 + " 500", "move " + to + " 500", "up " + to + " 500", "frames 30");
    }

    static string state(CComicsScene scene)
    {
        return Peek.get<object>(scene, "state").ToString();
    }

    /// <summary>
    /// Presses and moves without lifting the finger, which leaves the page slider held so btnFlag
    /// can be read before the "up".
    /// </summary>
    static void slide(int x)
    {
        CTestGame.run("down 168 969", "move " + x + " 969");
    }

    [Fact]
    public void dragSnapsToTheNextOrPreviousPageWithinTheBook()
    {
        // Moves of 100 or 50 px stay on the same page while 300 px turns it; nine 600 px swipes
        // from page 0 stop at 8 instead of 9, so the last page clamps.
        CComicsScene scene = comics();
        Assert.Equal(0, page(scene));
        drag(400, 500);
        Assert.Equal(0, page(scene));
        drag(600, 300);
        Assert.Equal(1, page(scene));
        drag(300, 400);
        Assert.Equal(1, page(scene));
        drag(500, 450);
        Assert.Equal(1, page(scene));
        drag(100, 400);
        Assert.Equal(0, page(scene));
        for (int i = 0; i < 9; i++)
        {
            drag(700, 100);
        }
        Assert.Equal(8, page(scene));
    }

    [Fact]
    public void pageMenuSlidesDownJumpsToAPageAndGoesBack()
    {
        // Sliding to x 500 labels the flag "7" and releasing lands on page index 6, one less than
        // the label. The taps at y 825 and 420 return to MOVE without changing the page or the
        // flag's Y, and the tap at y 558 releases the scene back to the menu.
        CComicsScene scene = comics();
        CTestGame.run(CORNER, "frames 20");
        Assert.Equal("MENU", state(scene));
        slide(500);
        Assert.Equal("7", Peek.get<CTextButton>(scene, "btnFlag").getText().getText());
        CTestGame.run("up 500 969", "frames 20");
        Assert.Equal("MOVE", state(scene));
        Assert.Equal(6, page(scene));
        CTestGame.run("key Escape", "frames 20");
        Assert.Equal("MENU", state(scene));
        CTestGame.run("key Escape", "frames 5");
        Assert.Equal("MOVE", state(scene));
        float up = Peek.get<CTextButton>(scene, "btnFlag").getPositeY();
        CTestGame.run(CORNER, "frames 20", "click 384 825", "frames 5");
        Assert.Equal("MOVE", state(scene));
        Assert.Equal(up, Peek.get<CTextButton>(scene, "btnFlag").getPositeY());
        CTestGame.run(CORNER, "frames 20", "click 384 420", "frames 5");
        Assert.Equal("MOVE", state(scene));
        Assert.Equal(6, page(scene));
        CTestGame.run(CORNER, "frames 20", "click 384 558", "frames 100");
        Assert.True(scene.isReleased());
        Assert.NotNull(CTestGame.live<CMenuScene>());
    }

    [Fact]
    public void voteOnTheLastPageSendsOneEventAndOpensTheVotePage()
    {
        // The slider at x 596 reaches the last page, 8. Two vote taps open the URL twice, but only
        // one "vote" event is recorded.
        CComicsScene scene = comics();
        CTestGame.run(CORNER, "frames 20");
        slide(596);
        CTestGame.run("up 596 969", "frames 20");
        Assert.Equal(8, page(scene));
        string output = CTestGame.run("click 384 204", "frames 5", "click 384 204", "frames 5");
        Assert.Equal(2, Peek.count(output, "OpenURL: http://www.facebook.com/questions/000000000000000/"));
        Assert.Equal(1, Peek.events("vote"));
    }
}
