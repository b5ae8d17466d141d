/*
 * Scene manager run as a state machine from process and draw. The constructor creates fonts and
 * the loading scene and starts caching their files; PREPARE_SELF waits for that cache, then READY
 * runs the loading scene. switchScene stores a scene type and parameter and enters SWITCH, which
 * releases the current scene and builds the next one by reflection. PREPARE polls the new scene's
 * prepare, LOAD caches its files while the loading scene keeps running, and PROCESS runs the new
 * scene. Only PROCESS draws the current scene; READY, LOAD and PREPARE draw the loading scene.
 */
using System;
using System.Collections.Generic;

public class CScenesMgr : CRelator
{
    public CScenesMgr(CGame _game)
    {
        game = _game;

        fonts = new CFonts(game);

        loadScene = new CLoadScene(this, null);

        // Loading-scene and font files are cached at construction; state starts at PREPARE_SELF,
        // the enum's first value, so process waits for this cache.
        LinkedList<string> list = loadScene.getFiles();
        catFiles(list, fonts.getFiles());
        Fwk.getResMgr().cacheFiles(list);
    }

    public override void release()
    {
        // Each owned object is released only when it is non-null.
        base.release();

        if (currentScene != null) {
            currentScene.release();
        }
        if (loadScene != null) {
            loadScene.release();
        }
        if (fonts != null) {
            fonts.release();
        }
    }

    /// <summary>
    /// True only in READY, which is left as soon as switchScene sets SWITCH.
    /// </summary>
    public bool isPrepared()
    {
        return state == E_STATE.READY;
    }

    // IProcessable interface

    public void process()
    {
        if (state == E_STATE.PREPARE_SELF)
        {
            // Once the startup cache is done, fonts reinitialise and the loading scene is inited
            // and processed in the same call.
            if (Fwk.getResMgr().isCacheDone()) {
                state = E_STATE.READY;
                fonts.reinit();
                loadScene.init();
                loadScene.process();
            }
        }
        else if (state == E_STATE.READY)
        {
            loadScene.process();
        }
        else if (state == E_STATE.PREPARE)
        {
            // prepare may return false for several calls; the state stays PREPARE and it is polled
            // again on every process.
            if (nextScene.prepare()) {
                // The next scene's list is merged with font and loading-scene files so those stay
                // cached, then caching starts.
                LinkedList<string> list = nextScene.getFiles();
                catFiles(list, fonts.getFiles());
                catFiles(list, loadScene.getFiles());
                if (fonts.isNeedReinit()) {
                    catFiles(list, fonts.getFiles());
                }
                Fwk.getResMgr().cacheFiles(list);
                state = E_STATE.LOAD;
            }
        }
        else if (state == E_STATE.LOAD)
        {
            // The new scene becomes current and is inited only after caching completes, and only
            // after fonts reinitialise if they need to.
            if (Fwk.getResMgr().isCacheDone()) {
                state = E_STATE.PROCESS;
                if (fonts.isNeedReinit()) {
                    fonts.reinit();
                }
                currentScene = nextScene;
                currentScene.init();
            }
            // The loading scene is processed on every LOAD call, including the one that switches
            // to PROCESS.
            loadScene.process();
        }
        else if (state == E_STATE.PROCESS)
        {
            currentScene.process();
        }
        else if (state == E_STATE.SWITCH)
        {
            // The old scene is released and cleared before the next one is constructed.
            if (currentScene != null) {
                currentScene.release();
                currentScene = null;
            }
            // The scene type needs a public constructor taking a CScenesMgr and an object;
            // otherwise Activator.CreateInstance throws, for example MissingMethodException.
            nextScene = (CScene)Activator.CreateInstance(sceneType, new object[] { this, sceneParam});
            state = E_STATE.PREPARE;
        }
    }

    // IDrawable interface

    public void draw()
    {
        // Nothing is drawn here in SWITCH or PREPARE_SELF; switchScene draws the loading scene
        // once itself.
        if (state == E_STATE.PROCESS) {
            currentScene.draw();
        } else if (
            state == E_STATE.READY ||
            state == E_STATE.LOAD ||
            state == E_STATE.PREPARE
        ) {
            loadScene.draw();
        }
    }

    /// <summary>
    /// True only during LOAD, not during SWITCH or PREPARE.
    /// </summary>
    public bool isLoading()
    {
        return state == E_STATE.LOAD;
    }

    public CGame getGame()
    {
        return game;
    }

    public CLoc getLoc()
    {
        return game.getLoc();
    }

    public string getText(string text)
    {
        return getLoc().getText(text);
    }

    public CFonts getFonts()
    {
        return fonts;
    }

    public void switchScene(Type _sceneType)
    {
        switchScene(_sceneType, null);
    }

    /// <summary>
    /// Calling this again before SWITCH is processed just overwrites the pending type and
    /// parameter.
    /// </summary>
    public void switchScene(Type _sceneType, System.Object _sceneParam)
    {
        sceneType = _sceneType;
        sceneParam = _sceneParam;
        // The loading scene is reset, processed and drawn at once, so a loading frame shows before
        // SWITCH runs on the next process call.
        state = E_STATE.SWITCH;
        loadScene.reset();
        loadScene.process();
        loadScene.draw();
    }

    // private methods

    private void catFiles(LinkedList<string> dstList, LinkedList<string> srcList)
    {
        LinkedListNode<string> node;

        for (node = srcList.First; node != null; node = node.Next)
        {
            if (!dstList.Contains(node.Value))
            {
                dstList.AddLast(node.Value);
            }
        }
    }

    // attributes

    private CGame game;

    /// <summary>
    /// Starts at PREPARE_SELF, the default value of this enum.
    /// </summary>
    private E_STATE state;
    private bool needInitFonts;

    private CFonts fonts;
    private CScene currentScene;
    private CScene nextScene;
    private CLoadScene loadScene;
    // this section used in scene's switching
    private Type sceneType;
    private System.Object sceneParam;

    private enum E_STATE
    {
        PREPARE_SELF,
        READY,
        SWITCH,
        PREPARE,
        LOAD,
        PROCESS
    }
}
