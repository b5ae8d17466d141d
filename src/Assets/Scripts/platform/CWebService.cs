/*
 * Returns fixed device and app information for the web build. The language is English; the
 * version, MAC address and device id are "unknown"; the heap size is zero; there is no game-center
 * support. The dimming switches do nothing, and isDimmingEnabled reports true either way.
 */
using UnityEngine;

//--------------------------------------------------------------
public class CWebService : IService
{
	//--------------------------------------------------------------
	#region SYSTEM METHODS

	//--------------------------------------------------------------
	public void release()
	{
	}
	#endregion//SYSTEM METHODS

	//--------------------------------------------------------------
	public string getLanguage()
	{
		return "en";
	}

	//--------------------------------------------------------------
	public string getBundleVersion()
	{
		return "unknown";
	}

	//--------------------------------------------------------------
	public string getBundleIdentifier()
	{
		return "com.torvazo.default";
	}

	//--------------------------------------------------------------
	public string getMacAddress()
	{
		return "unknown";
	}

	//--------------------------------------------------------------
	public long getHeapSize()
	{
		return 0;
	}

	//--------------------------------------------------------------
	public string getDeviceIdentifier()
	{
		// Unlike CTestService, no real device id is read here.
		return "unknown";
	}

	//--------------------------------------------------------------
	public bool isGameCenterSupport()
	{
		// false here, whereas CTestService reports true.
		return false;
	}

	//--------------------------------------------------------------
	public void disableDimming()
	{
	}

	//--------------------------------------------------------------
	public void enableDimming()
	{
	}

	//--------------------------------------------------------------
	public bool isDimmingEnabled()
	{
		return true;
	}

	//--------------------------------------------------------------
	public bool isCanOpenUrl(string url)
	{
		// No URL is reported as openable, whatever is passed in.
		return false;
	}
}
