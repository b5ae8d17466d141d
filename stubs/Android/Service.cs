// Stand-in for the Android plugin's Java side: com.torvazo.plugins.Service, EMail and Connection.
using System;
using System.Globalization;
using System.Net.NetworkInformation;
using System.Reflection;

namespace com.torvazo.plugins
{
    public static class Service
    {
        public static String getLanguage()
        {
            return CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
        }

        public static String getBundleVersion()
        {
            return Assembly.GetEntryAssembly().GetName().Version.ToString();
        }

        public static String getBundleIdentifier()
        {
            return Assembly.GetEntryAssembly().GetName().Name;
        }

        public static long getHeapSize()
        {
            return GC.GetGCMemoryInfo().TotalAvailableMemoryBytes;
        }

        public static String getMacAddress()
        {
            NetworkInterface ni = Connection.getInterface();
            return ni == null ? String.Empty : BitConverter.ToString(ni.GetPhysicalAddress().GetAddressBytes()).Replace('-', ':');
        }
    }

    public static class EMail
    {
        public static void send(String title, String theme, String text)
        {
            throw new InvalidOperationException("No mail client");
        }

        public static bool sendImage(String title, String theme, String text, String fileName, String fileMark)
        {
            return false;
        }
    }

    public static class Connection
    {
        public static bool check()
        {
            return getInterface() != null;
        }

        internal static NetworkInterface getInterface()
        {
            foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (ni.NetworkInterfaceType != NetworkInterfaceType.Loopback && ni.OperationalStatus == OperationalStatus.Up)
                {
                    return ni;
                }
            }
            return null;
        }
    }
}
