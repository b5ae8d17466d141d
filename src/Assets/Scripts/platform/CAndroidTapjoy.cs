/*
 * Forwards a connect request, with its app id and secret key, to a Java object and lets the caller
 * poll the outcome. Bridge exceptions are logged and swallowed.
 */
using UnityEngine;

//--------------------------------------------------------------
public class CAndroidTapjoy : CObject, ITapjoy
{
	//--------------------------------------------------------------
	private AndroidJavaObject aObj;

	//--------------------------------------------------------------
	public CAndroidTapjoy(AndroidJavaObject _aObj)
	{
		aObj = _aObj;
	}
	
	//--------------------------------------------------------------
	public void request(string appId, string secretKey)
	{
		try
		{
			aObj.Call("request", appId, secretKey);
		}
		catch(System.Exception e)
		{
			error(e.ToString());
		}
	}

	//--------------------------------------------------------------
	public E_RESULT getResult()
	{
		try
		{
			// Cast from the Java int without a range check; NONE is returned when the call throws.
			return (E_RESULT)aObj.Call<int>("getResult");
		}
		catch(System.Exception e)
		{
			error(e.ToString());
		}
		
		return E_RESULT.NONE;
	}
}
