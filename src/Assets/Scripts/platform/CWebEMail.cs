/*
 * Mail support for the web build that takes no action. Sending, image sending and the support
 * check are empty, and getResult reports SUCCESS whether or not anything was sent.
 */
using UnityEngine;

//--------------------------------------------------------------
public class CWebEMail : IEMail
{
	//--------------------------------------------------------------
	#region SYSTEM METHODS

	//--------------------------------------------------------------
	public void release()
	{
	}
	#endregion//SYSTEM METHODS

	//--------------------------------------------------------------
	public void send(string title, string theme, string text)
	{
	}

	//--------------------------------------------------------------
	public void sendImage(string title, string theme, string text, string fileName, string fileMark)
	{
	}

	//--------------------------------------------------------------
	public void checkSupported()
	{
	}

	//--------------------------------------------------------------
	public E_RESULT getResult()
	{
		// Fixed SUCCESS, so polling after a send sees a finished, successful result.
		return E_RESULT.SUCCESS;
	}
}
