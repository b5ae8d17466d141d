// Stand-in for the Android plugin's Java side: the analytics, purchases, facebook and tapjoy objects.
using System;
using System.Collections.Generic;

namespace com.torvazo.plugins
{
    public class GoogleAnalitycs
    {
        private Queue<String> events = new Queue<String>();

        public void trackEvent(String category, String action, String label, int value)
        {
            events.Enqueue("GAN: category '" + category + "' action '" + action + "' label '" + label + "' value '" + value + "'");
        }

        public bool dispatch()
        {
            while (events.Count > 0)
            {
                Console.WriteLine(events.Dequeue());
            }
            return true;
        }
    }

    public class Purchases
    {
        public static int result = 2;
        public static Queue<String> restored = new Queue<String>();
        public static bool needPopup;

        public void checkSupported()
        {
        }

        public void buy(String id)
        {
        }

        public int getResult()
        {
            return result;
        }

        public void restore()
        {
        }

        public String robRestored()
        {
            return restored.Count > 0 ? restored.Dequeue() : null;
        }

        public bool isNeedPopup()
        {
            return needPopup;
        }
    }

    public class Facebook
    {
        public static int result = 2;
        public static String accessToken = String.Empty;
        public static String timeInterval = String.Empty;

        public void authorize(String _accessToken, String _timeInterval)
        {
        }

        public void upload(String imageLink, String message, String linkName, String link)
        {
        }

        public String getTimeInterval()
        {
            return timeInterval;
        }

        public String getAccessToken()
        {
            return accessToken;
        }

        public int getResult()
        {
            return result;
        }
    }

    public class Tapjoy
    {
        public static int result = 2;

        public void request(String appId, String secretKey)
        {
        }

        public int getResult()
        {
            return result;
        }
    }
}
