/*
 * Simulates sending mail for testing. send and sendImage show a dialog listing the message fields
 * straight away, and onUpdate turns the tester's choice into the result. Index 0 gives SUCCESS, 1
 * gives CANCEL and any other gives FAIL; getResult reads NONE until then. checkSupported reports
 * SUCCESS without a dialog.
 */
using UnityEngine;
using System.Collections.Generic;

//--------------------------------------------------------------
public class CTestEMail : CRelator, IEMail
{
	//--------------------------------------------------------------
	private E_RESULT result;

	private CGuiDialog dialog;

	//--------------------------------------------------------------
	public CTestEMail()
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
	public void send(string title, string theme, string text)
	{
		result = E_RESULT.NONE;

		// Any earlier dialog is released before it is replaced, so only the latest request is
		// answered.
		if(dialog != null)
		{
			dialog.release();
		}

		LinkedList<string> items = new LinkedList<string>();
		items.AddLast("Title: '" + title + "'\nTheme: '" + theme + "'\nText: '" + text + "'");
		items.AddLast("Success");
		items.AddLast("Cancel");
		items.AddLast("Fail");
		dialog = new CGuiDialog(items);
	}

	//--------------------------------------------------------------
	public void sendImage(string title, string theme, string text, string fileName, string fileMark)
	{
		result = E_RESULT.NONE;

		if(dialog != null)
		{
			dialog.release();
		}

		LinkedList<string> items = new LinkedList<string>();
		// fileMark is not put in the text; only the file name appears.
		items.AddLast("Title: '" + title + "'\nTheme: '" + theme + "'\nText: '" + text + "'\nFileName: '" + fileName + "'");
		items.AddLast("Success");
		items.AddLast("Cancel");
		items.AddLast("Fail");
		dialog = new CGuiDialog(items);
	}

	//--------------------------------------------------------------
	public void checkSupported()
	{
		result = E_RESULT.SUCCESS;
	}
	
	//--------------------------------------------------------------
	public override void onUpdate()
	{
		// Polls every frame; a negative index means the tester has not chosen yet.
		if(dialog != null && dialog.getIndex() >= 0)
		{
			if(dialog.getIndex() == 0)
			{
				result = E_RESULT.SUCCESS;
			}
			else if(dialog.getIndex() == 1)
			{
				result = E_RESULT.CANCEL;
			}
			else
			{
				result = E_RESULT.FAIL;
			}

			// Releasing and clearing the dialog keeps the same choice from being read again on the
			// next frame.
			dialog.release();
			dialog = null;
		}
	}

	//--------------------------------------------------------------
	public E_RESULT getResult()
	{
		return result;
	}
}
