// Stand-in for the Android plugin's Java side: com.torvazo.plugins.Plugins.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.torvazo.plugins
{
    public static class Plugins
    {
        public static AndroidJavaObject activity;
        public static bool debug;
        public static int purchasesType;
        public static String purchasesData1;
        public static String purchasesData2;
        public static String googleAnalitycsAccount;
        public static String facebookAppId;

        private static Queue<String> debugs = new Queue<String>();
        private static GoogleAnalitycs googleAnalitycs;
        private static Purchases purchases;
        private static Facebook facebook;
        private static Tapjoy tapjoy;

        public static void init(AndroidJavaObject _activity, bool _debug, int _purchasesType, String _purchasesData1,
            String _purchasesData2, String _googleAnalitycsAccount, String _facebookAppId)
        {
            activity = _activity;
            debug = _debug;
            purchasesType = _purchasesType;
            purchasesData1 = _purchasesData1;
            purchasesData2 = _purchasesData2;
            googleAnalitycsAccount = _googleAnalitycsAccount;
            facebookAppId = _facebookAppId;

            googleAnalitycs = new GoogleAnalitycs();
            purchases = new Purchases();
            facebook = new Facebook();
            tapjoy = new Tapjoy();
        }

        public static GoogleAnalitycs getGoogleAnalitycs()
        {
            return googleAnalitycs;
        }

        public static Purchases getPurchases()
        {
            return purchases;
        }

        public static Facebook getFacebook()
        {
            return facebook;
        }

        public static Tapjoy getTapjoy()
        {
            return tapjoy;
        }

        public static String getSavePath()
        {
            return Application.persistentDataPath;
        }

        public static String robDebug()
        {
            return debugs.Count > 0 ? debugs.Dequeue() : null;
        }

        public static void onAppResume()
        {
            debugs.Enqueue("onAppResume");
        }

        public static void release()
        {
            googleAnalitycs = null;
            purchases = null;
            facebook = null;
            tapjoy = null;
        }
    }
}
