/*
 * Keeps named CResource objects in a dictionary keyed by path with options stripped, and brings
 * that set in line with a requested file list over several updates. cacheFiles starts the sync in
 * COMPARE, which drops duplicate names and works out which loaded resources to discard and which
 * files still need loading. REMOVE then releases one discarded resource per update, LOAD loads one
 * file at a time through CLoader, and DONE ends the sync. getCacheProgress turns that progress
 * into a fraction for display, and console commands list resources or switch on logging of load
 * times and texture sizes.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;

public class CResourcesMgr : CRelator
{
    enum E_STATE
    {
        COMPARE,
        REMOVE,
        LOAD,
        DONE
    }

    /// <summary>
    /// Pairs a loaded resource with the path recorded for it, which COMPARE checks to decide
    /// whether the resource must be reloaded.
    /// </summary>
    class CContainer
    {
        public string filePath;
        public CResource resource;

        public CContainer(CResource _resource, string _filePath)
        {
            filePath = _filePath;
            resource = _resource;
        }
    }

    /// <summary>
    /// Loaded resources keyed by file name with options stripped by Pather.noOptionsInPath.
    /// </summary>
    Dictionary<string, CContainer> resources;

    /// <summary>
    /// caches is the queue of files still to load, and removes holds resources waiting to be
    /// released; the counts store their sizes at the end of COMPARE as the basis for progress.
    /// </summary>
    LinkedList<string> caches;
    LinkedList<CContainer> removes;

    int removesCount;
    int cachesCount;

    E_STATE state;
    CLoader loader;

    /// <summary>
    /// Console-toggled switches that log per-file load times and texture sizes during LOAD.
    /// </summary>
    bool timeMgr;
    bool imgsizeMgr;
    Stopwatch stopwatch;

    // +++

    public CResourcesMgr()
    {
        resources = new Dictionary<string, CContainer>();

        caches = new LinkedList<string>();
        removes = new LinkedList<CContainer>();

        state = E_STATE.DONE;
        loader = null;

        createGO();

        enableUpdate();

        removesCount = 0;
        cachesCount = 0;

        timeMgr = false;
        imgsizeMgr = false;
    }

    public override void release()
    {
        base.release();

        // Releases every stored resource and every queued removal before stop() drops any load
        // still pending.
        foreach (CContainer i in resources.Values)
        {
            i.resource.release();
        }

        while (removes.Count > 0)
        {
            removes.First.Value.resource.release();
            removes.RemoveFirst();
        }

        stop();
    }

    public bool isCacheDone()
    {
        return state == E_STATE.DONE;
    }

    /// <summary>
    /// COMPARE gives 0.05, REMOVE spans 0.05 to 0.30 and LOAD spans 0.30 to 1.0, e.g. 1 of 4
    /// removals left gives 0.05 + 0.25 * 0.75 = 0.2375, and 4 of 10 files left gives 0.30 + 0.7 *
    /// 0.6 = 0.72.
    /// </summary>
    public float getCacheProgress()
    {
        if (state == E_STATE.DONE)
        {
            return 1.0f;
        }
        else if (state == E_STATE.COMPARE)
        {
            return 0.05f;
        }
        else if (state == E_STATE.REMOVE)
        {
            if (removesCount > 0)
            {
                return 0.05f + 0.25f * (1.0f - (float)removes.Count / (float)removesCount);
            }
            return 0.05f + 0.25f;
        }
        else
        {
            if (cachesCount > 0)
            {
                return 0.05f + 0.25f + 0.7f * (1.0f - (float)caches.Count / (float)cachesCount);
            }
            return 1.0f;
        }
    }

    public void cacheFiles(LinkedList<string> files)
    {
        // Only one sync can run at a time; the list is copied, so the caller may change its own
        // list afterwards.
        if (state == E_STATE.DONE)
        {
            caches.Clear();
            foreach (string i in files)
            {
                caches.AddLast(i);
            }
            state = E_STATE.COMPARE;
        }
        else
        {
            error("State not done");
        }
    }

    public void stop()
    {
        // Ends a sync early: queued removals are released at once, the remaining files are
        // dropped, and resources loaded so far stay available.
        if (state == E_STATE.COMPARE)
        {
            caches.Clear();
        }
        else if (state == E_STATE.REMOVE)
        {
            while (removes.First != null)
            {
                removes.First.Value.resource.release();
                removes.RemoveFirst();
            }
            caches.Clear();
        }
        else if (state == E_STATE.LOAD)
        {
            caches.Clear();
            if (loader != null)
            {
                loader.release();
                loader = null;
            }
            if (stopwatch != null)
            {
                stopwatch.Stop();
                stopwatch = null;
            }
        }
        state = E_STATE.DONE;
    }

    // CRelator:

    public override void onUpdate()
    {
        if (state == E_STATE.COMPARE)
        {
            // Removes duplicate names, compared case-insensitively without options; for each node
            // every other matching node is removed, so the first occurrence in the list survives.
            LinkedListNode<string> i = caches.First;
            while (i != null)
            {
                LinkedListNode<string> j = caches.First;
                while (j != null)
                {
                    if (i != j)
                    {
                        if (String.Compare(Pather.noOptionsInPath(i.Value), Pather.noOptionsInPath(j.Value), true) == 0)
                        {
                            warning("Dublicate resource: '" + j.Value + "'");
                            LinkedListNode<string> tmp = j;
                            j = j.Next;
                            caches.Remove(tmp);
                        }
                        else
                        {
                            j = j.Next;
                        }
                    }
                    else
                    {
                        j = j.Next;
                    }
                }
                i = i.Next;
            }

            // An empty list means every stored resource is queued for release.
            if (caches.First == null)
            {
                foreach (CContainer container in resources.Values)
                {
                    removes.AddLast(container);
                }
                resources.Clear();
            }
            else
            {
                LinkedList<string> removeKeys = new LinkedList<string>();

                // A stored resource is kept only if its name is still requested and its recorded
                // path equals what Pather.getPath now gives for its key; otherwise it is queued
                // for release and reloaded if still requested.
                foreach (var pair in resources)
                {
                    bool f = false;
                    for (LinkedListNode<string> j = caches.First; j != null; j = j.Next)
                    {
                        if (Pather.noOptionsInPath(j.Value) == pair.Key)
                        {
                            f = true;
                            break;
                        }
                    }

                    if (f)
                    {
                        if (pair.Value.filePath != Pather.getPath(pair.Key))
                        {
                            removes.AddLast(pair.Value);
                            removeKeys.AddLast(pair.Key);
                        }
                    }
                    else
                    {
                        removes.AddLast(pair.Value);
                        removeKeys.AddLast(pair.Key);
                    }
                }

                // Keys are collected first and removed afterwards because the dictionary cannot
                // change while it is being enumerated.
                while (removeKeys.First != null)
                {
                    resources.Remove(removeKeys.First.Value);
                    removeKeys.RemoveFirst();
                }

                // Files whose resource is still stored are taken off the load queue, so only new
                // or invalidated files are loaded.
                LinkedListNode<string> m = caches.First;
                while (m != null)
                {
                    if (resources.ContainsKey(Pather.noOptionsInPath(m.Value)))
                    {
                        LinkedListNode<string> tmp = m;
                        m = m.Next;
                        caches.Remove(tmp);
                    }
                    else
                    {
                        m = m.Next;
                    }
                }
            }

            removesCount = removes.Count;
            cachesCount = caches.Count;

            state = E_STATE.REMOVE;
        }
        else if (state == E_STATE.REMOVE)
        {
            // Releases one resource per update to spread the cost over frames.
            if (removes.First != null)
            {
                removes.First.Value.resource.release();
                removes.RemoveFirst();
            }
            else
            {
                state = E_STATE.LOAD;
            }
        }
        else if (state == E_STATE.LOAD)
        {
            if (caches.First != null)
            {
                // The first update for a file only creates its loader; later updates call process
                // until it reports done.
                if (loader == null)
                {
                    if (timeMgr)
                    {
                        stopwatch = new Stopwatch();
                        stopwatch.Start();
                    }

                    loader = new CLoader(caches.First.Value);
                }
                else
                {
                    loader.process();
                    if (loader.isDone())
                    {
                        bool done = false;

                        // A failed load is logged and skipped, so the sync still reaches DONE and
                        // the file stays absent from the dictionary.
                        if (loader.getError() == null)
                        {
                            CResource newResource = loader.makeResource();
                            // The key drops options from the requested name, and the recorded path
                            // is Pather.getPath of that key, matching the check in COMPARE.
                            resources.Add(Pather.noOptionsInPath(caches.First.Value), new CContainer(newResource, Pather.getPath(Pather.noOptionsInPath(caches.First.Value))));

                            if (imgsizeMgr)
                            {
                                if (newResource.getTexture() != null)
                                {
                                    message("resource name '" + System.IO.Path.GetFileName(caches.First.Value) + "' size: " 
                                        + newResource.getTexture().orignTex.width.ToString() + "x" + newResource.getTexture().orignTex.height.ToString());
                                }
                            }

                            done = true;
                        }
                        else
                        {
                            error("www error '" + caches.First.Value + "': " + loader.getError());

                            done = true;
                        }

                        if (done)
                        {
                            if (stopwatch != null)
                            {
                                stopwatch.Stop();
                                float resourceLoadTime = (float)(stopwatch.ElapsedMilliseconds / 1000d);
                                stopwatch = null;
                                message("resource name '" + System.IO.Path.GetFileName(caches.First.Value) + "' load time: " + resourceLoadTime.ToString());
                            }

                            caches.RemoveFirst();
                            loader.release();
                            loader = null;
                        }
                    }
                }
            }
            else
            {
                state = E_STATE.DONE;

                if (timeMgr)
                {
                    message("load is done");
                }
            }
        }
    }

    // +++

    public void addResource(CResource resource, string resourceName)
    {
        // The name is stored exactly as given, while lookups strip options first, so a name that
        // still carries options is not found by getResource.
        if (resources.ContainsKey(resourceName))
        {
            error("resource with name'" + resourceName + "' already exists");
        }
        else
        {
            resources.Add(resourceName, new CContainer(resource, Pather.getPath(resourceName)));
        }
    }

    public void removeResource(string resourceName)
    {
        if (resources.ContainsKey(resourceName))
        {
            resources[resourceName].resource.release();
            resources.Remove(resourceName);
        }
        else
        {
            error("Resource not found '" + resourceName + "'");
        }
    }

    public bool isResourceExists(string fileName)
    {
        return resources.ContainsKey(Pather.noOptionsInPath(fileName));
    }

    public CResource getResource(string fileName)
    {
        // Unknown names log an error and return null, so callers must handle a null result.
        fileName = Pather.noOptionsInPath(fileName);
        if (resources.ContainsKey(fileName))
        {
            return resources[fileName].resource;
        }
        else
        {
            error("Resource not found '" + fileName + "'");
            return null;
        }
    }

    public CResource[] getResources()
    {
        CResource[] result = new CResource[resources.Count];
        int index = 0;
        foreach (CContainer i in resources.Values)
        {
            result[index] = i.resource;
            index++;
        }
        return result;
    }

    // CRelator:

    public override void onConsoleHelp(LinkedList<string> helps)
    {
        addHelp(helps, "resources", "info about resources");
        addHelp(helps, "restime", "info about resources time load");
        addHelp(helps, "imgsize", "info about textures sizes");
    }

    public override bool onConsole(CCommand cmd)
    {
        // The base handler runs first; the commands handled here return true regardless of its
        // result.
        bool result = base.onConsole(cmd);

        if (cmd.isEqual("resources"))
        {
            if (resources.Count > 0)
            {
                message("Resources:");
                foreach (string i in resources.Keys)
                {
                    message("   " + i);
                }
            }
            else
            {
                message("No resources");
            }
            return true;
        }
        else if (cmd.isEqual("restime"))
        {
            timeMgr = !timeMgr;
            message("time manager set to '" + timeMgr.ToString() + "'");
            return true;
        }
        else if (cmd.isEqual("imgsize"))
        {
            imgsizeMgr = !imgsizeMgr;
            message("images size manager set to '" + imgsizeMgr.ToString() + "'");
            return true;
        }

        return result;
    }

    /// <summary>
    /// True when some character equals its upper-case form and is not in the symbol list, e.g.
    /// "aBc" gives true while "abc" and "a1" give false; characters outside the list that have no
    /// case, such as a backslash, also count.
    /// </summary>
    bool existsUpperCase(string str)
    {
        string str2 = str.ToUpper();

        string symbs = "`1234567890-=~!@#$%^&*()_+|,./'][<>?}{;: ";

        for (int i = 0; i < str.Length; i++)
        {
            if (str[i] == str2[i] && symbs.IndexOf(str[i]) < 0)
                return true;
        }

        return false;
    }
}
