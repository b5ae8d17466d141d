/*
 * Base scene driven by CScenesMgr: it keeps its manager, lists resource files to preload (none by
 * default) and exposes init, prepare, process and draw hooks for subclasses. init only sets the
 * inited flag, which isInited exposes so subclasses can skip teardown of parts never built.
 */
using System.Collections.Generic;

public class CScene : CRelator
{
    public CScene(CScenesMgr _mgr, System.Object param)
    {
        mgr = _mgr;
    }

    public CScenesMgr getMgr()
    {
        return mgr;
    }

    public virtual LinkedList<string> getFiles()
    {
        return new LinkedList<string>();
    }

    public virtual bool isTouchEnabled()
    {
        return true;
    }

    // protected

    protected bool isInited()
    {
        return inited;
    }

    /// <summary>
    /// Appends source entries missing from the destination, so merged lists keep first-seen order
    /// without duplicates; each Contains call scans the whole list.
    /// </summary>
    protected void catFiles(LinkedList<string> dstList, LinkedList<string> srcList)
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

    // virtual functions

    public virtual void init()
    {
        inited = true;
    }

    public virtual void draw()
    {
    }

    public virtual void process()
    {
    }

    /// <summary>
    /// Returning false keeps CScenesMgr in its PREPARE state, which calls prepare again on its next
    /// process.
    /// </summary>
    public virtual bool prepare()
    {
        return true;
    }

    // attributes

    private CScenesMgr mgr;
    private bool inited;
    private bool prepared;
}
