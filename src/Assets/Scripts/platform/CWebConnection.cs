/*
 * Connection check for the web build: check does nothing, and getResult reports SUCCESS, so a
 * result is ready right after check.
 */
using UnityEngine;

//--------------------------------------------------------------
public class CWebConnection : IConnection
{
	//--------------------------------------------------------------
	#region SYSTEM METHODS

	//--------------------------------------------------------------
	public void release()
	{
	}
	#endregion//SYSTEM METHODS

	//--------------------------------------------------------------
	public void check()
	{
	}

	//--------------------------------------------------------------
	public E_RESULT getResult()
	{
		return E_RESULT.SUCCESS;
	}
}
