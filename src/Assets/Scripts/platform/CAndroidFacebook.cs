/*
 * Forwards the IFacebook calls to a Java object that the caller passes in. Each call logs and
 * swallows any exception from the bridge. The calls start work on the Java side, and the outcome
 * is read back by polling getResult. When a Java call fails, the getters fall back to an empty
 * string or NONE.
 */
using UnityEngine;

//--------------------------------------------------------------
public class CAndroidFacebook : CObject, IFacebook
{
	//--------------------------------------------------------------
	private AndroidJavaObject aObj;

	//--------------------------------------------------------------
	public CAndroidFacebook(AndroidJavaObject _aObj)
	{
		aObj = _aObj;
	}

	//--------------------------------------------------------------
	public void authorize(string accessToken, string timeInterval)
	{
		try
		{
			// Null strings become empty ones before crossing the bridge, so the Java method gets
			// non-null values for both arguments.
			if(accessToken == null)
			{
				accessToken = string.Empty;
			}
			if(timeInterval == null)
			{
				timeInterval = string.Empty;
			}

			aObj.Call("authorize", accessToken, timeInterval);
		}
		catch(System.Exception e)
		{
			error(e.ToString());
		}
	}

	//--------------------------------------------------------------
	public void upload(string imageLink, string message, string linkName, string link)
	{
		try
		{
			aObj.Call("upload", imageLink, message, linkName, link);
		}
		catch(System.Exception e)
		{
			error(e.ToString());
		}
	}
	
	//--------------------------------------------------------------
	public string getTimeInterval()
	{
		try
		{
			return aObj.Call<string>("getTimeInterval");
		}
		catch(System.Exception e)
		{
			error(e.ToString());
		}

		// Reached only when the Java call threw.
		return string.Empty;
	}

	//--------------------------------------------------------------
	public string getAccessToken()
	{
		try
		{
			return aObj.Call<string>("getAccessToken");
		}
		catch(System.Exception e)
		{
			error(e.ToString());
		}

		return string.Empty;
	}
	
	//--------------------------------------------------------------
	public E_RESULT getResult()
	{
		try
		{
			// The int from Java is cast straight to E_RESULT with no range check, so its numbering
			// must match the enum's values.
			return (E_RESULT)aObj.Call<int>("getResult");
		}
		catch(System.Exception e)
		{
			error(e.ToString());
		}

		// NONE on failure reads the same as "no result yet".
		return E_RESULT.NONE;
	}
}
