/*
 * Simulates authorization and image upload for testing. authorize and upload ignore their
 * arguments; they set the state, reset the timer and clear the result. onUpdate then waits one
 * second of Timer.delta and shows a dialog. The choice in that dialog sets the result and returns
 * the state to NONE. getAccessToken returns a fixed test token and getTimeInterval an empty
 * string.
 */
using UnityEngine;

//--------------------------------------------------------------
public class CTestFacebook : CRelator, IFacebook
{
	//--------------------------------------------------------------
	private const float WAIT_TIME = 1.0f;

	//--------------------------------------------------------------
	private enum E_STATE
	{
		NONE,
		AUTHORIZE,
		UPLOAD_IMAGE,
	}
	/// <summary>
	/// Starts as NONE, the enum's first value, so onUpdate does nothing until authorize or upload
	/// is called.
	/// </summary>
	private E_STATE state;

	private E_RESULT result;

	private CGuiDialog dialog;

	private float waitTime;
	/// <summary>
	/// Dialog text set by authorize or upload and shown once the wait ends.
	/// </summary>
	private string title;

	//--------------------------------------------------------------
	public CTestFacebook()
	{
		createGO();
		enableUpdate();
		result = E_RESULT.NONE;
	}

	//--------------------------------------------------------------
	public override void release()
	{
		base.release();

		if(dialog != null)
		{
			dialog.release();
		}
	}

	//--------------------------------------------------------------
	public E_RESULT getResult()
	{
		return result;
	}

	//--------------------------------------------------------------
	public override void onUpdate()
	{
		if(state == E_STATE.AUTHORIZE)
		{
			// The wait counts only while no dialog is open, so the timer stops once the dialog
			// appears.
			if(dialog == null)
			{
				waitTime += Timer.delta;
				if(waitTime >= WAIT_TIME)
				{
					dialog = new CGuiDialog(title, "OK", "FAIL", "CANCEL");
				}
			}
			else if(dialog.getIndex() >= 0)
			{
				// Index 0 gives SUCCESS, index 1 gives FAIL and any other index gives CANCEL.
				if(dialog.getIndex() == 0)
				{
					result = E_RESULT.SUCCESS;
				}
				else if(dialog.getIndex() == 1)
				{
					result = E_RESULT.FAIL;
				}
				else
				{
					result = E_RESULT.CANCEL;
				}

				state = E_STATE.NONE;
				
				dialog.release();
				dialog = null;
			}
		}
		else if(state == E_STATE.UPLOAD_IMAGE)
		{
			if(dialog == null)
			{
				waitTime += Timer.delta;
				if(waitTime >= WAIT_TIME)
				{
					dialog = new CGuiDialog(title, "SUCCESS", "FAIL");
				}
			}
			else if(dialog.getIndex() >= 0)
			{
				// The upload dialog has no cancel outcome: any choice but index 0 gives FAIL.
				if(dialog.getIndex() == 0)
				{
					result = E_RESULT.SUCCESS;
				}
				else
				{
					result = E_RESULT.FAIL;
				}

				state = E_STATE.NONE;
				
				dialog.release();
				dialog = null;
			}
		}
	}

	//--------------------------------------------------------------
	public void authorize(string accessToken, string timeInterval)
	{
		state = E_STATE.AUTHORIZE;
		waitTime = 0.0f;
		// Clearing the result makes getResult read NONE until the tester answers.
		result = E_RESULT.NONE;
		title = "Do you want authoirize";
	}

	//--------------------------------------------------------------
	public void upload(string imageLink, string message, string linkName, string link)
	{
		state = E_STATE.UPLOAD_IMAGE;
		waitTime = 0.0f;
		result = E_RESULT.NONE;
		title = "Upload image result";
	}
	
	//--------------------------------------------------------------
	public string getAccessToken()
	{
		return "test_token";
	}

	//--------------------------------------------------------------
	public string getTimeInterval()
	{
		return string.Empty;
	}
}
