/*
 * Simulates the connect request for testing. request opens a dialog showing the app id at once.
 * onUpdate turns the choice into the result: index 0 gives SUCCESS and any other gives FAIL.
 */
using UnityEngine;

//--------------------------------------------------------------
public class CTestTapjoy : CRelator, ITapjoy
{
	//--------------------------------------------------------------
	private E_RESULT result;
	
	private CGuiDialog dialog;
	
	//--------------------------------------------------------------
	public CTestTapjoy()
	{
		createGO();
		enableUpdate();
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
	public override void onUpdate()
	{
		// Polls every frame; releasing and clearing the dialog afterwards keeps the choice from
		// being read twice.
		if(dialog != null && dialog.getIndex() >= 0)
		{
			if(dialog.getIndex() == 0)
			{
				result = E_RESULT.SUCCESS;
			}
			else
			{
				result = E_RESULT.FAIL;
			}
			
			dialog.release();
			dialog = null;
		}
	}
	
	//--------------------------------------------------------------
	public void request(string appId, string secretKey)
	{
		if(dialog != null)
		{
			dialog.release();
		}
		// The secret key is left out of the dialog text; only the app id is shown.
		dialog = new CGuiDialog("TapjoyConnect\nAppId = '" + appId + "'", "SUCCESS", "FAIL");
		// Cleared on each request, so getResult reads NONE until the new dialog is answered.
		result = E_RESULT.NONE;
	}
	
	//--------------------------------------------------------------
	public E_RESULT getResult()
	{
		return result;
	}
}
