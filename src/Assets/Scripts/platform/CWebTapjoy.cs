/*
 * Connect request for the web build that does nothing. getResult reports SUCCESS at once, so the
 * request looks done and successful.
 */
using UnityEngine;

//--------------------------------------------------------------
public class CWebTapjoy : CObject, ITapjoy
{
	//--------------------------------------------------------------
	public CWebTapjoy()
	{
	}
	
	//--------------------------------------------------------------
	public void request(string appId, string secretKey)
	{
	}

	//--------------------------------------------------------------
	public E_RESULT getResult()
	{
		return E_RESULT.SUCCESS;
	}
}
