/*
 * Works out once, from Application.platform, the input kinds available, the path separator, the
 * save, resource and cache folders, the local URL prefix and a few tuning values. It caches them
 * in static fields behind getter methods. Every value is set in the static constructor, which runs
 * before any member is first used. The three paths are normalized to the platform separator only
 * at the end, after that separator has been chosen. Only the save path can change afterwards.
 */
using UnityEngine;

public static class Platform
{
    // resources path
    private static string resourcesPath;
    /// <summary>
    /// Can be replaced later through updateSavePath.
    /// </summary>
    private static string savePath;
    /// <summary>
    /// Prefix put before a local path to form a URL that Unity's file loading accepts.
    /// </summary>
    private static string wwwLocalPrefix;
    private static string cachePath;
    private static bool touchInput;
    private static bool mouseInput;
    private static bool multiThreading;
    private static float minTouchRadius;
    /// <summary>
    /// Read by MeshBuilder's UV code to shift and shrink texture coordinates by one texel.
    /// </summary>
    private static bool antiStretch;
    private static float fingerSize;
    private static E_PLATFORM curPlatform;
    private static bool cacheSupported;
    

    // platfom dependent slash
    private static char slash;

    /// <summary>
    /// The separator must be assigned before the final correctPath calls, because correctPath
    /// rewrites paths with it.
    /// </summary>
    static Platform()
    {
        // Desktop players, editors and web players count as mouse platforms.
        if(Application.platform == RuntimePlatform.WindowsEditor || 
            Application.platform == RuntimePlatform.WindowsPlayer ||
            Application.platform == RuntimePlatform.OSXEditor ||
            Application.platform == RuntimePlatform.OSXPlayer ||
            Application.platform == RuntimePlatform.OSXWebPlayer ||
            Application.platform == RuntimePlatform.WindowsWebPlayer)
            mouseInput = true;
        else
            mouseInput = false;

        // Only iPhone and Android report touch input.
        if(Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.Android)
            touchInput = true;
        else
            touchInput = false;

        // Windows runtimes get the backslash separator and the one-texel UV correction.
        if(Application.platform == RuntimePlatform.WindowsPlayer ||
            Application.platform == RuntimePlatform.WindowsWebPlayer ||
            Application.platform == RuntimePlatform.WindowsEditor)
        {
            antiStretch = true;
            slash = '\\';
        }
        else
        {
            antiStretch = false;
            slash = '/';
        }

        
        // save data path
        savePath = Application.dataPath;
        
        // dataPath must contain ".app" with a '/' before it. The loop walks back from the '.' to
        // that slash, so ".../X/Game.app/Data" becomes ".../X/Documents", a folder beside the app
        // bundle.
        if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            int ind = savePath.IndexOf(".app");
            do
            {
                --ind;
            } while(savePath[ind] != '/');
            savePath = savePath.Substring(0, ind + 1) + "Documents";
        }
        else if(Application.platform == RuntimePlatform.Android)
        {
            savePath = Application.persistentDataPath;
        }
        else if(Application.platform == RuntimePlatform.OSXEditor ||
            Application.platform == RuntimePlatform.WindowsEditor)
        {
            // Assumes dataPath contains "/Assets". The text from it onward is cut off, so Save
            // sits in the project root and is created if absent.
            int ind = savePath.LastIndexOf("/Assets");
            savePath = savePath.Substring(0, ind) + "/Save";
            if(!System.IO.Directory.Exists(savePath))
                System.IO.Directory.CreateDirectory(savePath);
        }

        // resources path
        resourcesPath = string.Empty;
        
        if(Application.platform == RuntimePlatform.OSXEditor ||
            Application.platform == RuntimePlatform.OSXPlayer ||
            Application.platform == RuntimePlatform.WindowsEditor)
        {
            resourcesPath = Application.dataPath + "/StreamingAssets";
        }
        else if(Application.platform == RuntimePlatform.WindowsPlayer)
        {
            resourcesPath = Application.dataPath + "/../StreamingAssets";
        }
        else if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            resourcesPath = Application.dataPath + "/Raw";
        }
        else if(Application.platform == RuntimePlatform.Android)
        {
            resourcesPath = Application.dataPath + "!/assets";
        }
        else if(Application.platform == RuntimePlatform.WindowsWebPlayer || 
            Application.platform == RuntimePlatform.OSXWebPlayer)
        {
            // For web players the first 8 characters are cut off, and the path is logged through
            // Fwk.error before and after the cut.
            resourcesPath = Application.dataPath + "/StreamingAssets";
            Fwk.error(resourcesPath);
            resourcesPath = resourcesPath.Substring(8, resourcesPath.Length - 8);
            Fwk.error(resourcesPath);
        }

        if(Application.platform == RuntimePlatform.Android)
            wwwLocalPrefix = "jar:file://";
        else if(Application.platform == RuntimePlatform.WindowsWebPlayer || 
            Application.platform == RuntimePlatform.OSXWebPlayer)
            wwwLocalPrefix = "file://";
        else
            wwwLocalPrefix = "file://";



        // Any runtime not listed, editors included, is reported as ANDROID.
        if(Application.platform == RuntimePlatform.IPhonePlayer)
            curPlatform = E_PLATFORM.IOS;
        else if(Application.platform == RuntimePlatform.WindowsPlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
            curPlatform = E_PLATFORM.PC;
        else if(Application.platform == RuntimePlatform.WindowsWebPlayer || 
            Application.platform == RuntimePlatform.OSXWebPlayer)
            curPlatform = E_PLATFORM.BROWSER;
        else
            curPlatform = E_PLATFORM.ANDROID;



        // platform relative params
        if(Application.platform == RuntimePlatform.WindowsWebPlayer || 
            Application.platform == RuntimePlatform.OSXWebPlayer)
        {
            // Web players have no cache, so their cache path stays empty.
            cacheSupported = false;
            cachePath = string.Empty;
        }
        else
        {
            cacheSupported = true;
            cachePath = Application.dataPath;
            
            if(Application.platform == RuntimePlatform.IPhonePlayer)
            {
                int ind = cachePath.IndexOf(".app");
                do
                {
                    --ind;
                } while(cachePath[ind] != '/');
                cachePath = cachePath.Substring(0, ind + 1) + "Cache";
            }
            else if(Application.platform == RuntimePlatform.Android)
            {
                // The Android cache folder is not created here, unlike the editor one below.
                cachePath = Application.persistentDataPath + "/Cache";
            }
            else if(Application.platform == RuntimePlatform.OSXEditor ||
                Application.platform == RuntimePlatform.WindowsEditor)
            {
                int ind = cachePath.LastIndexOf("/Assets");
                cachePath = cachePath.Substring(0, ind) + "/Cache";
                if(!System.IO.Directory.Exists(cachePath))
                    System.IO.Directory.CreateDirectory(cachePath);
            }
        }

        // 5 by default and 100 on Android.
        fingerSize = 5;

        if(Application.platform == RuntimePlatform.Android)
            fingerSize = 100;

        // Always true on every platform.
        multiThreading = true;


        // correct all
        resourcesPath = correctPath(resourcesPath);
        // Normalization runs on the resource, save and cache paths only. The URL prefix and any
        // later updateSavePath value are left as they are.
        savePath = correctPath(savePath);
        cachePath = correctPath(cachePath);
    }

    public static string getResourcesPath()
    {
        return resourcesPath;
    }

    public static string getSavePath()
    {
        return savePath;
    }

    public static bool isAntiStretch()
    {
        return antiStretch;
    }

    public static string getWWWLocalPrefix()
    {
        return wwwLocalPrefix;
    }

    public static bool isSupportTouch()
    {
        return touchInput;
    }

    public static bool isSupportMouse()
    {
        return mouseInput;
    }

    public static E_PLATFORM getCurrent()
    {
        return curPlatform;
    }

    public static float getFingerSize()
    {
        return fingerSize;
    }

    public static bool isCacheSupported()
    {
        return cacheSupported;
    }

    public static string getCachePath()
    {
        return cachePath;
    }

    /// Return slash, depend on current platform
    public static char getSlash()
    {
        return slash;
    }

    /// Return path with cn platform depented slash
    /// Path to convert
    /// Converted path
    public static string correctPath( string path )
    {
        // Both separators become slash. On Windows "a/b\\c" becomes "a\\b\\c", and elsewhere it
        // becomes "a/b/c".
        path = path.Replace('\\', slash);
        return path.Replace('/', slash);
    }

    public static bool isMultiThreading()
    {
        return multiThreading;
    }

    public static void updateSavePath( string path )
    {
        // Stored as given, without correctPath.
        savePath = path;
    }
}
