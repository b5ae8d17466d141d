/*
 * Answers device and app queries on Android by calling static methods of a Java plugin class
 * through Unity's AndroidJavaClass, which the constructor creates once and stores. Each plugin
 * call is wrapped so that any exception is passed to error and a fixed fallback value is returned
 * instead, so callers of IService always get a value.
 */
using UnityEngine;

//--------------------------------------------------------------
public class CAndroidService : CObject, IService
{
	//--------------------------------------------------------------
	private int defaultDimming;
	/// <summary>
	/// Stays null if the constructor's lookup throws; later CallStatic calls then throw
	/// NullReferenceException, which each getter catches and turns into its fallback.
	/// </summary>
	private AndroidJavaClass aClass;

	//--------------------------------------------------------------
	public CAndroidService()
	{
		try
		{
			aClass = new AndroidJavaClass("com.torvazo.plugins.Service");
		}
		catch(System.Exception e)
		{
			error(e.ToString());
		}
	}

	//--------------------------------------------------------------
	public string getLanguage()
	{
		try
		{
			return aClass.CallStatic<string>("getLanguage");
		}
		catch(System.Exception e)
		{
			error(e.ToString());
		}

		// Fallback language code when the plugin call fails, for example because the class could
		// not be loaded.
		return "en";
	}

	//--------------------------------------------------------------
	public string getBundleVersion()
	{
		try
		{
			return aClass.CallStatic<string>("getBundleVersion");
		}
		catch(System.Exception e)
		{
			error(e.ToString());
		}
		
		return "unknown";
	}

	//--------------------------------------------------------------
	public string getBundleIdentifier()
	{
		try
		{
			return aClass.CallStatic<string>("getBundleIdentifier");
		}
		catch(System.Exception e)
		{
			error(e.ToString());
		}
		
		return "com.torvazo.default";
	}

	//--------------------------------------------------------------
	public string getDeviceIdentifier()
	{
		// Read from Unity's SystemInfo, so unlike the other getters it does not depend on the
		// plugin class.
		return SystemInfo.deviceUniqueIdentifier;
	}

	//--------------------------------------------------------------
	public long getHeapSize()
	{
		try
		{
			return aClass.CallStatic<long>("getHeapSize");
		}
		catch(System.Exception e)
		{
			error(e.ToString());
		}

		// A zero result can come from this failure path as well as from the plugin itself.
		return 0;
	}

	//--------------------------------------------------------------
	public string getMacAddress()
	{
		try
		{
			return aClass.CallStatic<string>("getMacAddress");
		}
		catch(System.Exception e)
		{
			error(e.ToString());
		}
		
		return string.Empty;
	}

	//--------------------------------------------------------------
	public bool isGameCenterSupport()
	{
		// Game Center support is always reported as absent here.
		return false;
	}

	//--------------------------------------------------------------
	public void disableDimming()
	{
		try
		{
		}
		catch(System.Exception e)
		{
			error(e.ToString());
		}
	}

	//--------------------------------------------------------------
	public void enableDimming()
	{
		try
		{
		}
		catch(System.Exception e)
		{
			error(e.ToString());
		}
	}

	//--------------------------------------------------------------
	public bool isDimmingEnabled()
	{
		try
		{
			return true;
		}
		catch(System.Exception e)
		{
			error(e.ToString());
		}

		return true;
	}

	//--------------------------------------------------------------
	public bool isCanOpenUrl(string url)
	{
		return false;
	}
}
