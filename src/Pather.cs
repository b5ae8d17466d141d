/*
 * Resolves resource, download and cache file paths by expanding placeholder tokens in names.
 * init() must run first: it picks a screen resolution and a gameplay size from the configured
 * lists, and it creates the replacement table that every path method and addReplace use.
 * getReplaceFileName first applies the caller's custom replacements and then the "@x@" and "@x"
 * tokens. It runs once on the bare name and again on the joined full path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public static class Pather
{
    private static string resReplace;
    private static string screenReplace;
    private static Vector2 screenSize;
	private static float gameplaySize;

    /// <summary>
    /// Sorts in ascending order by x and then by y. The x difference is scaled by 100, and the int
    /// cast drops any fraction.
    /// </summary>
    private class CVector2Sort: IComparer
    {
        int IComparer.Compare(System.Object v1, System.Object v2)
        {
            if(((Vector2)v1).x == ((Vector2)v2).x)
                return (int)(((Vector2)v1).y - ((Vector2)v2).y);
            else
                return (int)(((Vector2)v1).x - ((Vector2)v2).x) * 100;
        }
    }

    private static Dictionary<string, string> replaces;

    public static void init()
    {
        replaces = new Dictionary<string, string>();

        screenSize = calcOptimal(Config.getScreenSizes());
        
        if(screenSize.x > 0 && screenSize.y > 0)
            screenReplace = ((int)screenSize.x).ToString() + "x" + ((int)screenSize.y).ToString();

        gameplaySize = calcOptimal(Config.getGameplaySizes());

        if(gameplaySize > 0)
            resReplace = ((int)gameplaySize).ToString() + "x";
    }

    public static string getPath( string fileName )
    {
        // The base path is also run through the replacements, so custom keys can match text inside
        // it.
        return getReplaceFileName(Platform.getResourcesPath() + "/" + getReplaceFileName(fileName));
    }
    public static string getLocalPath( string fileName )
    {
        return getReplaceFileName(Platform.getResourcesPath() + "/" + getReplaceFileName(fileName));
    }

    public static string getDownloadPath( string fileName )
    {
        return getReplaceFileName(Config.getParams().downloadPath + "/" + getReplaceFileName(fileName));
    }

    public static string getCachePath( string fileName )
    {
        return getReplaceFileName(Platform.getCachePath() + "/" + getReplaceFileName(fileName));
    }

    public static Vector2 getScreenSize()
    {
        return screenSize;
    }

    public static float getGameplaySize()
    {
        return gameplaySize;
    }

    public static void addReplace( string source, string result )
    {
        replaces[source] = result;
    }

    public static void removeReplace( string source )
    {
        // A missing key is ignored.
        if(replaces.ContainsKey(source))
            replaces.Remove(source);
    }

    // Игнорирует параметры с префиксом " -", вида : "name -forlayers" - > "name"
    public static string noOptionsInPath(string fileName)
    {
        int ind = fileName.LastIndexOf(" -");
		if(ind < 0)
            return fileName;

		return fileName.Substring(0, ind);
    }

    public static string getOptions(string fileName)
    {
        int ind = fileName.LastIndexOf(" -");
		if(ind < 0)
            return string.Empty;

        // Keeps the leading " -" and only the last option. For example, "a -x -Y" gives " -y", and
        // noOptionsInPath gives "a -x".
        return fileName.Substring(ind, fileName.Length - ind).ToLower();
    }

    private static string getReplaceFileName( string fileName )
    {
        // Before init the table is null, so the foreach throws.
        fileName = Platform.correctPath(fileName);

        foreach(KeyValuePair<string, string> pair in replaces)
        {
            fileName = fileName.Replace(pair.Key, pair.Value);
        }

        // "@x@" must be replaced before "@x", because "@x" is its prefix. Otherwise "img@x@" would
        // become "img640x@".
        if(screenReplace != null)
            fileName = fileName.Replace("@x@", screenReplace);
        
        if(resReplace != null)
            fileName = fileName.Replace("@x", resReplace);
        
        return fileName; 
    }


    /// <summary>
    /// Returns the widest entry whose x fits the render width, stopping at an exact match. If none
    /// fit, it returns the largest. For example, with {800x480, 1280x720, 1920x1080} and a 1280x800
    /// render, the result is 1280x720.
    /// </summary>
    private static Vector2 calcOptimal(Vector2[] screens)
    {
        if(screens != null && screens.Length > 0)
        {
            Array.Sort(screens, new CVector2Sort());
            
            Vector2 resolut = screens[screens.Length - 1];
            
            for(int i = 0; i < screens.Length; ++i)
            {
                if(screens[i].x > Render.getWidth())
                    continue;
                
                resolut = screens[i];
                
                if(Render.getWidth() == screens[i].x && Render.getHeight() == screens[i].y)
                    break;
            }
            
            return resolut;
        }
        
        return Vector2.zero;
    }

    /// <summary>
    /// Returns the largest width not above the shorter render side. If none fit, it returns the
    /// largest entry. For example, a render of 1280x720 with {480, 640, 960} gives 640.
    /// </summary>
    private static float calcOptimal(float[] widths)
    {
        if(widths != null && widths.Length > 0)
        {
            float size = 0;

            Array.Sort(widths);
            if(widths.Length > 0)
                size = widths[widths.Length - 1];

            for(int i = 0; i < widths.Length; ++i)
            {
                if(widths[i] > Math.Min(Render.getWidth(), Render.getHeight()))
                    continue;
                
                size = widths[i];
            }
			
			// Для 1024x600 10inch tablet
			if(Render.getWidth() == 1024 && Render.getHeight() > 560 && size == 480 )
			{
				bool was640 = false;
				for(int i = 0; i < widths.Length; ++i)
				{
					if(widths[i] == 640)
					{
						was640 = true;
						break;
					}
				}
				
				if(was640)
					size = 640;
			}
            
            return size;
        }
        
        return 0;
    }
}
