/*
 * Shows an IMGUI window whose first text is a label and whose further texts become buttons, and
 * records which button was pressed. Layout waits for the first onGui because it measures the label
 * with GUI.skin. That same pass picks a window id and stores it in the static sorted ids list,
 * which all dialogs share so that laid-out windows get distinct ids. release and setText take the
 * id back out, and isExists reports whether any laid-out dialog still holds one.
 */
using System.Collections.Generic;

using UnityEngine;

public class CGuiDialog : CRelator
{
	public const float GUI_WIDTH = 100;
	public const float GUI_HEIGHT = 50;
	public const float GUI_DELTA_X = 30;
	public const float GUI_DELTA_Y = 25;
	
	/// <summary>
	/// Kept in ascending order so onGui can find the first gap by walking neighbours.
	/// </summary>
	private static LinkedList<int> ids = new LinkedList<int>();
	private Rect window;
	private int windowId;
	
	private Rect[] rects;
	private string[] texts;
	private int index;
	private bool inited;
	
	public CGuiDialog(LinkedList<string> _texts)
	{
		create(_texts);
	}
	
	public CGuiDialog(string text)
	{
		LinkedList<string> texts = new LinkedList<string>();
		texts.AddLast(text);

		create(texts);
	}

	public CGuiDialog(string text, string button)
	{
		LinkedList<string> texts = new LinkedList<string>();
		texts.AddLast(text);
		texts.AddLast(button);

		create(texts);
	}

	public CGuiDialog(string text, string button1, string button2)
	{
		LinkedList<string> texts = new LinkedList<string>();
		texts.AddLast(text);
		texts.AddLast(button1);
		texts.AddLast(button2);

		create(texts);
	}

	public CGuiDialog(string text, string button1, string button2, string button3)
	{
		LinkedList<string> texts = new LinkedList<string>();
		texts.AddLast(text);
		texts.AddLast(button1);
		texts.AddLast(button2);
		texts.AddLast(button3);

		create(texts);
	}

	public static bool isExists()
	{
		return ids.Count > 0;
	}

	// IReleasable
	
	public override void release()
	{
		base.release();
		
		if(inited)
			ids.Remove(windowId);
	}

	public void setText(string text)
	{
		texts[0] = text;
		// Dropping the id and clearing inited makes the next onGui re-measure the new text and
		// allocate an id again.
		if(inited)
			ids.Remove(windowId);
		inited = false;
	}
	
	public void resetIndex()
	{
		index = -1;
	}

	// IRelator

    public override void onGui()
	{
		if(!inited)
		{
			inited = true;
			
			// Every layout uses a 290-wide window (2*100+90): one button sits centred at x 95, two
			// sit at x 30 and 160, and more stack at x 95, 75 apart.
			if(texts.Length == 1)
			{
				rects[0] = new Rect(GUI_DELTA_X, GUI_DELTA_Y, 230, GUI.skin.GetStyle("Label").CalcHeight(new GUIContent(texts[0]), 230));
				window = new Rect();
				window.width = 2 * GUI_WIDTH + 90;
				window.height = GUI_HEIGHT + rects[0].height;
			}
			else if(texts.Length == 2)
			{
				rects[0] = new Rect(GUI_DELTA_X, GUI_DELTA_Y, 230, GUI.skin.GetStyle("Label").CalcHeight(new GUIContent(texts[0]), 230));
				rects[1] = new Rect(95, GUI_HEIGHT + rects[0].height, GUI_WIDTH, GUI_HEIGHT);
				window = new Rect();
				window.width = 2 * GUI_WIDTH + 90;
				// Example: a label 20 high gives 50+20+50+25 = 145 for the window height.
				window.height = GUI_HEIGHT + rects[0].height + GUI_HEIGHT + GUI_DELTA_Y;
			}
			else if(texts.Length == 3)
			{
				rects[0] = new Rect(GUI_DELTA_X, GUI_DELTA_Y, 230, GUI.skin.GetStyle("Label").CalcHeight(new GUIContent(texts[0]), 230));
				rects[1] = new Rect(30, GUI_HEIGHT + rects[0].height, GUI_WIDTH, GUI_HEIGHT);
				rects[2] = new Rect(160, GUI_HEIGHT + rects[0].height, GUI_WIDTH, GUI_HEIGHT);
				window = new Rect();
				window.width = 2 * GUI_WIDTH + 90;
				window.height = GUI_HEIGHT + rects[0].height + GUI_HEIGHT + GUI_DELTA_Y;
			}
			else if(texts.Length > 3)
			{
				rects[0] = new Rect(GUI_DELTA_X, GUI_DELTA_Y, 230, GUI.skin.GetStyle("Label").CalcHeight(new GUIContent(texts[0]), 230));
				for (int i = 0; i < rects.Length - 1; i++ )
					rects[i + 1] = new Rect(95, GUI_HEIGHT + rects[0].height + 75*i, GUI_WIDTH, GUI_HEIGHT);
				window = new Rect();
				window.width = 2 * GUI_WIDTH + 90;
				window.height = GUI_HEIGHT + rects[0].height + (rects.Length - 1) * 75;
			}
			else
				error("Error texts count");
			
			// Takes the id after the first gap in the list: {0,1,3} gives 2, {0,1,2} gives 3, a
			// lone {3} gives 4 and an empty list gives 0.
			if(ids.Count > 0)
			{
				if(ids.Count == 1)
					windowId = ids.First.Value + 1;
				else
				{
					windowId = int.MinValue;
					for(LinkedListNode<int> node = ids.First; node != null; node = node.Next)
						if(node.Next != null && node.Value + 1 != node.Next.Value)
						{
							windowId = node.Value + 1;
							break;
						}
					
					if(windowId == int.MinValue)
						windowId = ids.Last.Value + 1;
				}
			}
			else
				windowId = 0;
			
			// Inserts before the first larger id so the list stays sorted for the next gap search.
			LinkedListNode<int> place = ids.First;
			while(place != null && place.Value < windowId)
				place = place.Next;
			if(place != null)
				ids.AddBefore(place, windowId);
			else
				ids.AddLast(windowId);
			
			// Centred only here; later passes reuse the rect returned by GUI.Window.
			window.x = Render.getHalfWidth() - window.width / 2;
			window.y = Render.getHalfHeight() - window.height / 2;
		}
		
		window = GUI.Window(windowId, window, onWindow, string.Empty);
    }

	public int getIndex()
	{
		return index;
	}
	
	private void create(LinkedList<string> _texts)
	{
		createGO();
        enableGui();
		
		index = -1;
		texts = new string[_texts.Count];
		_texts.CopyTo(texts, 0);
		rects = new Rect[_texts.Count];
		inited = false;
	}
	
	/// <summary>
	/// Ignores calls for other window ids. The index counts buttons from 0, so texts[1] maps to 0;
	/// it stays -1 until a click, and resetIndex puts it back.
	/// </summary>
	private void onWindow(int id)
	{
		if(windowId != id)
			return;

		for(int i = 0; i < rects.Length; i++)
			if(i == 0)
				GUI.Label(rects[i], texts[i]);
			else if(GUI.Button(rects[i], texts[i]))
				index = i - 1;
	}
}
