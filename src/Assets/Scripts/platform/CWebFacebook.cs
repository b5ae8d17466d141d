/*
 * Social sharing for the web build that does nothing. authorize and upload are empty, and
 * getResult reports FAIL. The access token is a fixed "unknown" string and the time interval is
 * empty.
 */
using UnityEngine;

//--------------------------------------------------------------
public class CWebFacebook : IFacebook
{
	//--------------------------------------------------------------
	#region SYSTEM METHODS

	//--------------------------------------------------------------
	public void release()
	{
	}
	#endregion//SYSTEM METHODS

	//--------------------------------------------------------------
	public void authorize(string accessToken, string timInterval)
	{
	}

	//--------------------------------------------------------------
	public void upload(string imageLink, string message, string linkName, string link)
	{
	}

	//--------------------------------------------------------------
	public string getTimeInterval()
	{
		return string.Empty;
	}

	//--------------------------------------------------------------
	public string getAccessToken()
	{
		return "unknown";
	}

	//--------------------------------------------------------------
	public E_RESULT getResult()
	{
		// FAIL rather than NONE, so polling after authorize or upload gets an answer at once.
		return E_RESULT.FAIL;
	}
}
