/*
 * Forwards purchase requests (support check, buy and restore) to a Java object and reads their
 * outcome back by polling getResult. Each call logs and swallows bridge exceptions. When that
 * happens, the readers return a neutral value instead: NONE, null or false.
 */
using UnityEngine;

//--------------------------------------------------------------
public class CAndroidPurchases : CObject, IPurchases
{
	//--------------------------------------------------------------
	private AndroidJavaObject aObj;

	//--------------------------------------------------------------
	public CAndroidPurchases(AndroidJavaObject _aObj)
	{
		aObj = _aObj;
	}

	//--------------------------------------------------------------
	public void checkSupported()
	{
		try
		{
		aObj.Call("checkSupported");
		}
		catch(System.Exception e)
		{
			error(e.ToString());
		}
	}

	//--------------------------------------------------------------
	public void buy(string id)
	{
		try
		{
			aObj.Call("buy", id);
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
			// The int from Java is cast straight to E_RESULT, so both sides must share one
			// numbering.
			return (E_RESULT)aObj.Call<int>("getResult");
		}
		catch(System.Exception e)
		{
			error(e.ToString());
		}

		return E_RESULT.NONE;
	}
	
	//--------------------------------------------------------------
	public void restore()
	{
		try
		{
			aObj.Call("restore");
		}
		catch(System.Exception e)
		{
			error(e.ToString());
		}
	}

	//--------------------------------------------------------------
	public string robRestored()
	{
		try
		{
			return aObj.Call<string>("robRestored");
		}
		catch(System.Exception e)
		{
			error(e.ToString());
		}

		// null on failure, not an empty string, so callers must handle null.
		return null;
	}

	//--------------------------------------------------------------
	public bool isNeedPopup()
	{
		try
		{
			return aObj.Call<bool>("isNeedPopup");
		}
		catch(System.Exception e)
		{
			error(e.ToString());
		}

		// false when the Java call threw.
		return false;
	}
}
