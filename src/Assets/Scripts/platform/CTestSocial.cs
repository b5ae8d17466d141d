/*
 * Stands in for a real social service by showing a GUI dialog for each request and turning the
 * button the user presses into a result. Each request method releases any open dialog, opens a new
 * one and sets state to tell onUpdate how to read its buttons. onUpdate polls the dialog, releases
 * it once a button is chosen and stores SUCCESS or FAIL, which callers read through getResult.
 */
using UnityEngine;

//--------------------------------------------------------------
public class CTestSocial : CRelator, ISocial
{
	//--------------------------------------------------------------
	private enum E_STATE
	{
		/// <summary>
		/// Two-button dialog: index 0 (SUCCESS) yields SUCCESS, index 1 (FAIL) yields FAIL.
		/// </summary>
		YES_NO,
		/// <summary>
		/// Single-button dialog: any chosen index of 0 or more yields SUCCESS.
		/// </summary>
		OK,
		/// <summary>
		/// Like YES_NO, but choosing index 0 also marks the service as authenticated.
		/// </summary>
		AUTHENTICATE,
	}

	/// <summary>
	/// Only ever set to true, by onUpdate in the AUTHENTICATE state; nothing here clears it.
	/// </summary>
	private bool authenticated = false;
	
	private E_RESULT result;
	private CGuiDialog dialog;
	private E_STATE state;

	//--------------------------------------------------------------
	public CTestSocial()
	{
		createGO();
		enableUpdate();
	}

	//--------------------------------------------------------------
	public override void release()
	{
		base.release();
		
		// Closes a dialog that is still open when the service is released.
		if(dialog != null)
		{
			dialog.release();
		}
	}

	//--------------------------------------------------------------
	public override void onUpdate()
	{
		if(dialog != null)
		{
			if(state == E_STATE.YES_NO)
			{
				// Any index other than 0 or 1, such as one not yet chosen, leaves the dialog open,
				// so polling continues on the next update.
				if(dialog.getIndex() == 0)
				{
					dialog.release();
					dialog = null;
					result = E_RESULT.SUCCESS;
				}
				else if(dialog.getIndex() == 1)
				{
					dialog.release();
					dialog = null;
					result = E_RESULT.FAIL;
				}
			}
			else if(state == E_STATE.OK)
			{
				if(dialog.getIndex() >= 0)
				{
					dialog.release();
					dialog = null;
					result = E_RESULT.SUCCESS;
				}
			}
			else if(state == E_STATE.AUTHENTICATE)
			{
				if(dialog.getIndex() == 0)
				{
					dialog.release();
					dialog = null;
					result = E_RESULT.SUCCESS;
					authenticated = true;
				}
				else if(dialog.getIndex() == 1)
				{
					dialog.release();
					dialog = null;
					result = E_RESULT.FAIL;
				}
			}
		}
	}

	//--------------------------------------------------------------
	public E_RESULT getResult()
	{
		return result;
	}

	//--------------------------------------------------------------
	public void authenticate()
	{
		// Reset before opening the dialog so that a poll of getResult cannot return the outcome of
		// an earlier request.
		result = E_RESULT.NONE;
		if(dialog != null)
		{
			dialog.release();
		}
		dialog = new CGuiDialog("Social authenticate", "SUCCESS", "FAIL");
		state = E_STATE.AUTHENTICATE;
	}

	//--------------------------------------------------------------
	public void reportAchiv(string id, double percent)
	{
		result = E_RESULT.NONE;
		if(dialog != null)
		{
			dialog.release();
		}
		dialog = new CGuiDialog("Social report achiv\nid=" + id.ToString() + "\nvalue=" + percent.ToString(), "SUCCESS", "FAIL");
		state = E_STATE.YES_NO;
	}

	//--------------------------------------------------------------
	public void reportScore(string id, long score)
	{
		result = E_RESULT.NONE;
		if(dialog != null)
		{
			dialog.release();
		}
		dialog = new CGuiDialog("Social report score\nid=" + id.ToString() + "\nvalue=" + score.ToString(), "SUCCESS", "FAIL");
		state = E_STATE.YES_NO;
	}

	//--------------------------------------------------------------
	public void presentAllAchivs()
	{
		// Unlike the report methods, result is not reset here, so getResult keeps the previous
		// outcome until the OK button is pressed.
		if(dialog != null)
		{
			dialog.release();
		}
		dialog = new CGuiDialog("Social show achives", "OK");
		state = E_STATE.OK;
	}

	//--------------------------------------------------------------
	public void resetAllAchivs()
	{
		if(dialog != null)
		{
			dialog.release();
		}
		dialog = new CGuiDialog("Social report reset all achivs", "SUCCESS", "FAIL");
		state = E_STATE.YES_NO;
	}

	//--------------------------------------------------------------
	public void presentAllScores()
	{
		if(dialog != null)
		{
			dialog.release();
		}
		dialog = new CGuiDialog("Social show scores", "OK");
		state = E_STATE.OK;
	}
	
	//--------------------------------------------------------------
	public bool isAuthenticated()
	{
		return authenticated;
	}
}
