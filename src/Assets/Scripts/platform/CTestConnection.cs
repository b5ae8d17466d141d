/*
 * Simulates a connection check for testing. check() starts a one-second wait; onUpdate then shows
 * a dialog, and the tester's choice becomes the result. The state moves from NONE to WAIT to
 * SELECT and back to NONE, step by step in onUpdate. getResult stays NONE until a choice is made.
 */
using UnityEngine;
using System.Collections.Generic;

//--------------------------------------------------------------
public class CTestConnection : CRelator, IConnection
{
	//--------------------------------------------------------------
	private const float WAIT_TIME = 1.0f;

	//--------------------------------------------------------------
	private float sumTime;

	private E_RESULT result;
	private E_STATE state;

	private CGuiDialog dialog;

	//--------------------------------------------------------------
	public CTestConnection()
	{
		createGO();
		enableUpdate();

		result = E_RESULT.NONE;
		state = E_STATE.NONE;
	}

	//--------------------------------------------------------------
	public override void release()
	{
		base.release();

		// Also frees a dialog that is still open when the object is released.
		if(dialog != null)
		{
			dialog.release();
		}
	}

	//--------------------------------------------------------------
	public override void onUpdate()
	{
		if(state == E_STATE.WAIT)
		{
			// Example: with Timer.delta at 0.4 s per frame, sumTime reaches 1.2 on the third frame
			// and the dialog is created then.
			sumTime += Timer.delta;
			if(sumTime >= WAIT_TIME)
			{
				state = E_STATE.SELECT;

				LinkedList<string> items = new LinkedList<string>();
				items.AddLast("Check connection");
				items.AddLast("Success");
				items.AddLast("Fail");

				if(dialog != null)
				{
					dialog.release();
				}
				dialog = new CGuiDialog(items);
			}
		}
		else if(state == E_STATE.SELECT)
		{
			// A negative index means no choice yet, so this branch keeps polling. Index 0 gives
			// SUCCESS and any other choice gives FAIL.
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

				state = E_STATE.NONE;

				dialog.release();
				dialog = null;
			}
		}
	}

	//--------------------------------------------------------------
	public void check()
	{
		// Calling check again clears the previous result and restarts the wait from zero.
		result = E_RESULT.NONE;
		state = E_STATE.WAIT;
		sumTime = 0.0f;
	}

	//--------------------------------------------------------------
	public E_RESULT getResult()
	{
		return result;
	}

	//--------------------------------------------------------------
	private enum E_STATE
	{
		NONE,
		WAIT,
		SELECT,
	}
}
