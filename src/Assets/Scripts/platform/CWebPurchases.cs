/*
 * Purchases for the web build that do nothing. The support check, buy and restore are empty;
 * getResult reports SUCCESS and isNeedPopup reports true.
 */
using UnityEngine;

//--------------------------------------------------------------
public class CWebPurchases : IPurchases
{
	//--------------------------------------------------------------
	#region SYSTEM METHODS

	//--------------------------------------------------------------
	public void release()
	{
	}
	#endregion//SYSTEM METHODS

	//--------------------------------------------------------------
	public void checkSupported()
	{
	}

	//--------------------------------------------------------------
	public void buy(string id)
	{
	}

	//--------------------------------------------------------------
	public E_RESULT getResult()
	{
		return E_RESULT.SUCCESS;
	}

	//--------------------------------------------------------------
	public void restore()
	{
	}

	//--------------------------------------------------------------
	public string robRestored()
	{
		// An empty string here, whereas CAndroidPurchases returns null on failure and
		// CTestPurchases returns null, so callers must accept both.
		return string.Empty;
	}

	//--------------------------------------------------------------
	public bool isNeedPopup()
	{
		return true;
	}
}
