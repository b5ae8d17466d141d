/*
 * Social features for the web build that do nothing. authenticate, the score and achievement
 * reports, the list screens and the reset are all empty. getResult reports FAIL and
 * isAuthenticated reports false, so the user never appears signed in.
 */
using UnityEngine;

//--------------------------------------------------------------
public class CWebSocial : ISocial
{
	//--------------------------------------------------------------
	#region SYSTEM METHODS

	//--------------------------------------------------------------
	public void release()
	{
	}
	#endregion // SYSTEM METHODS

	//--------------------------------------------------------------
	public void authenticate()
	{
	}
	
	//--------------------------------------------------------------
	public E_RESULT getResult()
	{
		// FAIL rather than NONE, so polling after authenticate gets an answer at once.
		return E_RESULT.FAIL;
	}

	//--------------------------------------------------------------
	public void reportAchiv(string id, double percent)
	{
	}

	//--------------------------------------------------------------
	public void reportScore(string id, long score)
	{
	}

	//--------------------------------------------------------------
	public void presentAllAchivs()
	{
	}

	//--------------------------------------------------------------
	public void presentAllScores()
	{
	}
	
	//--------------------------------------------------------------
	public void resetAllAchivs()
	{
	}
	
	//--------------------------------------------------------------
	public bool isAuthenticated()
	{
		return false;
	}
}
