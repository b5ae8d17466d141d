/*
 * Menu scene: prepare streams the menu track once and reports ready only when the base reports
 * prepared and streaming has ended; init then builds the main menu and loops that track. process
 * and draw forward to the menu once it exists, and release tears it down and silences music only
 * when isInited reports true.
 */
using System.Collections.Generic;

public class CMenuScene : CDarkScene
{
    public CMenuScene(CScenesMgr _mgr, System.Object param) : base(_mgr, param)
    {
    }

    public override void init()
    {
        base.init();
        mainMenu = new CMainMenu(this);
        Fwk.getMusMgr().loop("res/menu_1.mp3");
    }

    public override void release()
    {
        // mainMenu is assigned only in init, so before init both the menu release and the music
        // silence are skipped.
        if (isInited())
        {
            mainMenu.release();
            Fwk.getMusMgr().silence();
        }
        base.release();
    }

    public override bool prepare()
    {
        // The streamMusic flag makes the stream call happen once across the repeated prepare polls
        // from CScenesMgr.
        if (!streamMusic)
        {
            streamMusic = true;
            Fwk.getMusMgr().stream("res/menu_1.mp3");
        }
        // Because && short-circuits, isStreamEnded is not queried while base.prepare() returns
        // false.
        return base.prepare() && Fwk.getMusMgr().isStreamEnded();
    }

    // IProcessable interface

    public override void process()
    {
        base.process();
        if (mainMenu != null)
        {
            mainMenu.process();
        }
    }


    // IDrawable interface

    public override void draw()
    {
        base.draw();
        if (mainMenu != null) {
            mainMenu.draw();
        }
    }

    // CScene

    public override LinkedList<string> getFiles()
    {
        // These files are merged with the base list through catFiles, which skips entries already
        // present; CScenesMgr later adds font and loading-scene files.
        LinkedList<string> filesList = new LinkedList<string>();
        filesList.AddLast("@x@/gui.bin");
        filesList.AddLast("@x@/gui.png");
        filesList.AddLast("res/s_select.wav");
        filesList.AddLast("@x@/tutorial.png");
        filesList.AddLast("@x@/tutorial.bin");
        catFiles(filesList, base.getFiles());
        return filesList;
    }

    private bool streamMusic = false;
    private CMainMenu mainMenu;
}
