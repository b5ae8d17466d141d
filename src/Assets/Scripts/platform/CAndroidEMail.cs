/*
 * Sends mail through a static Java plugin class on Android and reports the outcome one call late.
 * send and sendImage set result to NONE and keep the real outcome in futureResult. The first
 * getResult after them returns NONE and copies futureResult into result, so the next call returns
 * it. checkSupported reports SUCCESS at once, without touching Java.
 */
using UnityEngine;

//--------------------------------------------------------------
public class CAndroidEMail : CObject, IEMail
{
	//--------------------------------------------------------------
	private AndroidJavaClass aClass;

	private E_RESULT result;
	private E_RESULT futureResult;

	//--------------------------------------------------------------
	public CAndroidEMail()
	{
		// Before any send or checkSupported, getResult returns FAIL, and since FAIL is not NONE
		// that value stays.
		result = E_RESULT.FAIL;

		//---
		try
		{
			aClass = new AndroidJavaClass("com.torvazo.plugins.EMail");
		}
		catch(System.Exception e)
		{
			// If the Java class cannot be loaded, the error is logged and aClass stays null. Later
			// calls then throw inside their try blocks and end as FAIL.
			error(e.ToString());
		}
	}

	//--------------------------------------------------------------
	public void send(string title, string theme, string text)
	{
		result = E_RESULT.NONE;

		try
		{
			aClass.CallStatic("send", title, theme, text);
			futureResult = E_RESULT.SUCCESS;
		}
		catch(System.Exception e)
		{
			error(e.ToString());
			futureResult = E_RESULT.FAIL;
		}
	}

	//--------------------------------------------------------------
	public void sendImage(string title, string theme, string text, string fileName, string fileMark)
	{
		result = E_RESULT.NONE;

		try
		{
      		// The Java method returns a bool: true maps to SUCCESS and false to FAIL.
      		futureResult = aClass.CallStatic<bool>("sendImage", title, theme, text, fileName, fileMark) ? E_RESULT.SUCCESS : E_RESULT.FAIL;
		}
		catch(System.Exception e)
		{
			error(e.ToString());
			futureResult = E_RESULT.FAIL;
		}
	}

	//--------------------------------------------------------------
	public void checkSupported()
	{
		result = E_RESULT.SUCCESS;
	}

	//--------------------------------------------------------------
	public E_RESULT getResult()
	{
		// Example: after a send that worked, result is NONE and futureResult is SUCCESS. The first
		// call returns NONE and copies SUCCESS in; the second returns SUCCESS.
		E_RESULT res = result;

		if(result == E_RESULT.NONE)
		{
			result = futureResult;
		}

		return res;
	}

	//--------------------------------------------------------------
	private enum E_STATE
	{
		NONE,
		SEND,
		WAIT,
	}
}
