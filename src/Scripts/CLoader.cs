/*
 * Starts loading a local file through Unity's WWW as soon as it is constructed. The owner then
 * polls isDone, checks getError, calls makeResource, and finally calls release, which disposes the
 * request.
 */
using UnityEngine;

public class CLoader : CObject
{
    string fileName;
    WWW www;

    public CLoader(string _fileName)
    {
        fileName = _fileName;
        www = new WWW(Platform.getWWWLocalPrefix() + Pather.getPath(Pather.noOptionsInPath(fileName)));
    }

    public override void release()
    {
        base.release();
        www.Dispose();
    }

    public void process()
    {
    }

    public bool isDone()
    {
        return www.isDone;
    }

    public string getError()
    {
        return www.error;
    }

    public CResource makeResource()
    {
        // The resource is given the path of the full file name, whereas the request URL was built
        // from the name after noOptionsInPath.
        return new CResource(www, Pather.getPath(fileName));
    }
}
