/*
 * Simulates the purchase flow for testing. checkSupported, buy and restore each clear the result,
 * reset the timer and pick a state. onUpdate then waits one second of Timer.delta with no dialog
 * open and shows a dialog for that state. It turns the tester's choice into the result and returns
 * to NONE. robRestored returns null and isNeedPopup returns true.
 */
using UnityEngine;
using System.Collections.Generic;

//--------------------------------------------------------------
public class CTestPurchases : CRelator, IPurchases
{
	//--------------------------------------------------------------
	private const float WAIT_TIME = 1.0f;
	
	private float waitTime;
	
	private enum E_STATE
	{
		NONE,
		BUY,
		CHECK,
		RESTORE,
	}
	/// <summary>
	/// NONE by default, so onUpdate stays idle until one of the three requests is made.
	/// </summary>
	private E_STATE state;
	
	/// <summary>
	/// Used only to name the item in the buy dialog.
	/// </summary>
	private string pursId;
	private E_RESULT result;
	
	private CGuiDialog dialog;

	//--------------------------------------------------------------
	public CTestPurchases()
	{
		result = E_RESULT.NONE;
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
	public void checkSupported()
	{
		result = E_RESULT.NONE;
		waitTime = 0.0f;
		state = E_STATE.CHECK;
	}

	//--------------------------------------------------------------
	public void buy(string id)
	{
		result = E_RESULT.NONE;
		waitTime = 0.0f;
		pursId = id;
		state = E_STATE.BUY;
	}

	//--------------------------------------------------------------
	public E_RESULT getResult()
	{
		return result;
	}

	//--------------------------------------------------------------
	public void restore()
	{
		result = E_RESULT.NONE;
		waitTime = 0.0f;
		state = E_STATE.RESTORE;
	}

	//--------------------------------------------------------------
	public string robRestored()
	{
		return null;
	}

	//--------------------------------------------------------------
	public bool isNeedPopup()
	{
		return true;
	}

	//--------------------------------------------------------------
	public override void onUpdate()
	{
		if(state == E_STATE.BUY)
		{
			if(dialog == null)
			{
				// Example: frames of 0.25 s bring waitTime to 1.0 on the fourth frame, and the >=
				// test opens the dialog on that frame.
				waitTime += Timer.delta;
				if(waitTime >= WAIT_TIME)
				{
					LinkedList<string> items = new LinkedList<string>();
					items.AddLast("Do you want buy the '" + pursId + "'");
					items.AddLast("Yes");
					items.AddLast("Fail");
					items.AddLast("No");
					dialog = new CGuiDialog(items);
				}
			}
			else if(dialog.getIndex() >= 0)
			{
				// Buy is the only request with three outcomes: index 0 gives SUCCESS, 1 gives FAIL
				// and any other gives CANCEL.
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
				
				// Releasing and clearing the dialog lets a later request open its own dialog after
				// its wait.
				dialog.release();
				dialog = null;
			}
		}
		else if(state == E_STATE.CHECK)
		{
			if(dialog == null)
			{
				waitTime += Timer.delta;
				if(waitTime >= WAIT_TIME)
				{
					LinkedList<string> items = new LinkedList<string>();
					items.AddLast("Check purchases support");
					items.AddLast("Success");
					items.AddLast("Fail");
					dialog = new CGuiDialog(items);
				}
			}
			else if(dialog.getIndex() >= 0)
			{
				// Index 0 gives SUCCESS and any other choice gives FAIL.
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
		else if(state == E_STATE.RESTORE)
		{
			if(dialog == null)
			{
				waitTime += Timer.delta;
				if(waitTime >= WAIT_TIME)
				{
					LinkedList<string> items = new LinkedList<string>();
					items.AddLast("Check restore result");
					items.AddLast("Success");
					items.AddLast("Fail");
					dialog = new CGuiDialog(items);
				}
			}
			else if(dialog.getIndex() >= 0)
			{
				// Same mapping as the support check: index 0 gives SUCCESS, anything else gives
				// FAIL.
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
}
