/*
 * Passes analytics events and dispatch requests to a Java object and logs any exception the bridge
 * throws.
 */
using UnityEngine;

//--------------------------------------------------------------
public class CAndroidGoogleAnalitycs : CObject, IGoogleAnalitycs
{
	//--------------------------------------------------------------
	private AndroidJavaObject aObj;

	//--------------------------------------------------------------
	public CAndroidGoogleAnalitycs(AndroidJavaObject _aObj)
	{
		aObj = _aObj;
	}

	//--------------------------------------------------------------
	public bool dispatch()
	{
		try
		{
			return aObj.Call<bool>("dispatch");
		}
		catch(System.Exception e)
		{
			error(e.ToString());
		}

		// false only when the Java call threw.
		return false;
	}
	
	//--------------------------------------------------------------
	public bool trackEvent(string category, string action, string label, int value)
	{
		try
		{
			aObj.Call("trackEvent", category, action, label, value);
		}
		catch(System.Exception e)
		{
			error(e.ToString());
		}

		// Returns true whether or not the Java call threw; a failure shows only in the error log.
		return true;
	}
}
