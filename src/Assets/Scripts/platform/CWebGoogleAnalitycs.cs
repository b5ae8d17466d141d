/*
 * Analytics for the web build that accepts and drops every event; trackEvent and dispatch record
 * nothing.
 */
using UnityEngine;

//--------------------------------------------------------------
public class CWebGoogleAnalitycs : IGoogleAnalitycs
{
	//--------------------------------------------------------------
	#region SYSTEM METHODS

	//--------------------------------------------------------------
	public void release()
	{
	}
	#endregion//SYSTEM METHODS
	
	//--------------------------------------------------------------
	public bool trackEvent(string category, string action, string label, int value)
	{
		// true even though the event is dropped.
		return true;
	}

	//--------------------------------------------------------------
	public bool dispatch()
	{
		return true;
	}
}
