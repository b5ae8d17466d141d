/*
 * Returns fixed device and app information for testing. The language is English, the version and
 * MAC address are "unknown" and the heap size is zero. Game-center support and dimming are both
 * reported as on. Only the device identifier is real, taken from Unity's SystemInfo. The dimming
 * switches do nothing, so isDimmingEnabled reports true either way.
 */
using UnityEngine;

//--------------------------------------------------------------
public class CTestService : CObject, IService
{
	//--------------------------------------------------------------
	public CTestService()
	{
	}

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
	public long getHeapSize()
	{
		return 0;
	}

	//--------------------------------------------------------------
	public string getMacAddress()
	{
		return "unknown";
	}

	//--------------------------------------------------------------
	public string getDeviceIdentifier()
	{
		// Unity's per-device id, so unlike the other values it can differ from machine to machine.
		return SystemInfo.deviceUniqueIdentifier;
	}

	//--------------------------------------------------------------
	public bool isGameCenterSupport()
	{
		return true;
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
