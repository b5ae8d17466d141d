/*
 * Picks a plugin mode from the config's plugin setting and the current platform, then fills the
 * static service slots with web, Android or test implementations that callers fetch through the
 * getters. init must run before any getter or robDebug, since the mode and the slots stay unset
 * until then. release tears down the same services and, on Android, the Java side. On Android, the
 * Java class handle created in init is shared by init, release, robDebug and the resume receiver.
 * In test mode, debug lines queue in a local list that robDebug drains oldest first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Plugins
{

    public struct SUnityString
    {

        public String str;
    }

    public enum E_MODE
    {

        TEST,
        IOS,
        ANDROID,
        WEB
    }

    /// <summary>
    /// Forwards resume events to the Java side; it is created only in Android mode, inside init.
    /// </summary>
    private class CAppReceiver : CRelator
    {

        public CAppReceiver()
        {
            createGO();
            enablePause();
        }

        /// <summary>
        /// Only a resume (pause false) is forwarded and a pause is ignored; this uses the static
        /// Java class handle, which init sets before building this receiver.
        /// </summary>
        public override void onPause(bool pause)
        {
            if (!pause)
            {
                plugins.CallStatic("onAppResume");
            }
        }
    }

    /// <summary>
    /// Holds TEST, the first enum member, until init assigns it.
    /// </summary>
    private static E_MODE mode;
    /// <summary>
    /// Created only in TEST mode, so addDebug and robDebug never touch it in other modes.
    /// </summary>
    private static LinkedList<String> debugs;
    private static IEMail email;
    private static IConnection connection;
    private static IGoogleAnalitycs googleAnalitycs;
    private static IService service;
    private static IPurchases purchases;
    private static IFacebook facebook;
    private static ISocial social;
    private static ITapjoy tapjoy;
    /// <summary>
    /// Assigned only in Android mode.
    /// </summary>
    private static AndroidJavaClass plugins;
    private static CAppReceiver appReceiver;

    static Plugins()
    {

    }

    public static void init()
    {

        // Any exception during setup is logged rather than thrown, so init itself does not throw.
        try
        {

            // RELEASE chooses the mode by platform, DEBUG forces TEST, and any other value falls
            // back to WEB.
            if (Config.getParams().plugins == E_PLUGINS.RELEASE)
            {

                if (Platform.getCurrent() == E_PLATFORM.IOS)
                {
                    mode = E_MODE.IOS;
                }
                else if (Platform.getCurrent() == E_PLATFORM.ANDROID)
                {
                    mode = E_MODE.ANDROID;
                }
                else
                {
                    mode = E_MODE.WEB;
                }
            }
            else if (Config.getParams().plugins == E_PLUGINS.DEBUG)
            {
                mode = E_MODE.TEST;
            }
            else
            {
                mode = E_MODE.WEB;
            }

            if (mode == E_MODE.WEB)
            {

                email = new CWebEMail();
                connection = new CWebConnection();
                googleAnalitycs = new CWebGoogleAnalitycs();
                purchases = new CWebPurchases();
                service = new CWebService();
                facebook = new CWebFacebook();
                social = new CWebSocial();
                tapjoy = new CWebTapjoy();
            }
            else if (mode == E_MODE.IOS)
            {

                Fwk.getCsl().addError("Plugins error detect mode '" + mode.ToString() + "'");
            }
            else if (mode == E_MODE.ANDROID)
            {

                // Java init receives the current activity and the config values before any native
                // object is fetched from this class below.
                plugins = new AndroidJavaClass("com.torvazo.plugins.Plugins");

                // The using blocks dispose the Java references to UnityPlayer and the activity
                // once init has received them.
                using (var up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (var activity = up.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        plugins.CallStatic("init", activity,
                            Config.isDebugEnabled(),
                            (int)Config.getParams().purchasesType,
                            Config.getParams().purchasesData1,
                            Config.getParams().purchasesData2,
                            Config.getParams().googleAnalitycsAccount,
                            Config.getParams().facebookAppId);
                    }
                }

                service = new CAndroidService();
                email = new CAndroidEMail();
                connection = new CAndroidConnection();
                googleAnalitycs = new CAndroidGoogleAnalitycs(plugins.CallStatic<AndroidJavaObject>("getGoogleAnalitycs"));
                purchases = new CAndroidPurchases(plugins.CallStatic<AndroidJavaObject>("getPurchases"));
                facebook = new CAndroidFacebook(plugins.CallStatic<AndroidJavaObject>("getFacebook"));
                // Social uses the web implementation even in Android mode.
                social = new CWebSocial();
                tapjoy = new CAndroidTapjoy(plugins.CallStatic<AndroidJavaObject>("getTapjoy"));
                appReceiver = new CAppReceiver();

                // The path reported by the Java side is passed on to Platform.updateSavePath.
                Platform.updateSavePath(plugins.CallStatic<String>("getSavePath"));
            }
            else
            {

                debugs = new LinkedList<String>();
                email = new CTestEMail();
                connection = new CTestConnection();
                googleAnalitycs = new CTestGoogleAnalitycs();
                purchases = new CTestPurchases();
                service = new CTestService();
                facebook = new CTestFacebook();
                social = new CTestSocial();
                tapjoy = new CTestTapjoy();
            }
        }
        catch (Exception e)
        {

            Fwk.getCsl().addError("Plugin error:\n" + e.ToString());
        }
    }

    public static void release()
    {

        try
        {

            // Services are released in turn; the first exception stops the remaining releases and
            // is logged by the catch below.
            email.release();
            connection.release();
            googleAnalitycs.release();
            service.release();
            purchases.release();
            facebook.release();
            social.release();
            tapjoy.release();

            // The receiver exists only in Android mode; nulling it keeps a second release call
            // from releasing it again.
            if (appReceiver != null)
            {
                appReceiver.release();
                appReceiver = null;
            }

            if (mode == E_MODE.IOS)
            {

            }
            else if (mode == E_MODE.ANDROID)
            {


                // The Java class is released after the wrappers built from its native objects.
                plugins.CallStatic("release");


            }
        }
        catch (Exception e)
        {

            Fwk.getCsl().addError("Plugin error:\n" + e.ToString());
        }
    }

    /// <summary>
    /// Returns one pending debug line or an empty string. On Android it asks the Java class, in
    /// TEST it dequeues the oldest line from debugs, and in IOS or WEB it returns empty.
    /// </summary>
    public static String robDebug()
    {

        try
        {

            if (mode == E_MODE.IOS)
            {

            }
            else if (mode == E_MODE.ANDROID)
            {

                return plugins.CallStatic<String>("robDebug");
            }
            else
            {

                // After addDebug of A then B, successive calls return A, then B, then an empty
                // string.
                if (debugs != null && debugs.First != null)
                {

                    string s = debugs.First.Value;
                    debugs.RemoveFirst();
                    return s;
                }
            }
        }
        catch (Exception e)
        {

            Fwk.getCsl().addError("Plugin error:\n" + e.ToString());
        }

        return String.Empty;
    }

    /// <summary>
    /// Queues the object's text only while the TEST queue exists; null objects are dropped.
    /// </summary>
    public static void addDebug(UnityEngine.Object obj)
    {

        if (debugs != null && obj != null)
        {

            debugs.AddLast(obj.ToString());
        }
    }

    public static E_MODE getMode()
    {

        return mode;
    }

    /// <summary>
    /// Each getter returns the instance chosen by init, or null if init has not run.
    /// </summary>
    public static IEMail getMail()
    {

        return email;
    }

    public static IConnection getCon()
    {

        return connection;
    }

    public static IGoogleAnalitycs getGan()
    {

        return googleAnalitycs;
    }

    public static IService getService()
    {

        return service;
    }

    public static IPurchases getPurs()
    {

        return purchases;
    }

    public static IFacebook getFacebook()
    {

        return facebook;
    }

    public static ISocial getSocial()
    {

        return social;
    }

    public static ITapjoy getTapjoy()
    {

        return tapjoy;
    }
}
