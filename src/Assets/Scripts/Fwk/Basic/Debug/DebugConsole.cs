/*
 * Shows an on-screen debug console. Records from the add methods are kept newest first in a capped
 * list, drawn as colored Unity GUI labels over a half-transparent panel, and scrolled with a
 * touch-dragged bar. Touching ENTER passes the typed text to execute. execute echoes the text and
 * either collects onConsoleHelp lines for "help" or hands a parsed command to every CObject's
 * onConsole. The nested button, scroll and input objects read outRect in their constructors, so
 * they are built after it is set. CInput adds diagnostic commands, an FPS counter and polling of
 * plugin debug text.
 */
using System;
using UnityEngine;

using System.Collections.Generic;

public class CDebugConsole : CRelator, IConsole
{
	/// <summary>
	/// Height of the input row and side of each square button. It is also the width of the scroll
	/// strip and the padding added around touch areas.
	/// </summary>
	private const float FIELD_HEIGHT = 30;
	/// <summary>
	/// Margin between the panel and the render edges, and the gap kept below the panel top before a
	/// label may be drawn.
	/// </summary>
	private const float DELTA = 10;
	/// <summary>
	/// Width of the scroll track, and the inset kept on each side of the label column.
	/// </summary>
	private const float SCROLL_WIDTH = 10;

	/// <summary>
	/// Newest record first, and never more than 999 entries after any addRecord call.
	/// </summary>
	private LinkedList<CRecord> records;
	/// <summary>
	/// Panel rectangle in Render coordinates. onGui converts its y into top-down GUI coordinates by
	/// subtracting from Render.getHeight().
	/// </summary>
	private CRect outRect;
	private string fieldString;
	private CInput input;

	private CButton closeBtn;
	private CButton enterBtn;
	private CScroll scroll;

	/// <summary>
	/// Total label height of all records, remeasured in onGui only when changed is set. CScroll
	/// reads it to size and show its mover.
	/// </summary>
	private float sumHeight;
	/// <summary>
	/// Set by every change to records, so the next onGui remeasures sumHeight instead of measuring
	/// every frame.
	/// </summary>
	private bool changed;

	/// <summary>
	/// Exists only while the console is shown: show creates it and hide releases it.
	/// </summary>
	private CCamera frontCamera;

	public CDebugConsole()
	{
		createGO();

		changed = true;

		records = new LinkedList<CRecord>();

		// Width and height leave DELTA on both sides plus FIELD_HEIGHT for the scroll strip and
		// the input row. With an 800x600 render the panel is 750 by 550 at x 10.
		outRect = new CRect(DELTA, DELTA
				, Render.getWidth() - 2 * DELTA - FIELD_HEIGHT
				, Render.getHeight() - 2 * DELTA - FIELD_HEIGHT);

		// Moves y so the top margin is DELTA and the bottom margin also holds the input row. With
		// height 600: y = 600 - 550 - 10 = 40, leaving 10 above and 40 below.
		outRect.y = Render.getHeight() - outRect.height - outRect.y;

		// The children read outRect in their constructors, so they are built only after it is
		// final.
		input = new CInput(this);
		closeBtn = new CButton(this, CButton.E_TYPE.CLOSE);
		enterBtn = new CButton(this, CButton.E_TYPE.ENTER);
		scroll = new CScroll(this);

		// robLog hands over the logger's records from the previous run and drops its own
		// reference, so only the first caller gets them.
		LinkedList<CRecord> prevLogs = Fwk.getLog().robLog();
		if (prevLogs != null && prevLogs.Count > 0)
		{
			addMessage("PREVIOUS LOG:");

			foreach (CRecord rec in prevLogs)
			{
				addRecord(rec.type, rec.str);
			}

			addMessage("END\n");

			// Earlier records open the console even when none of them is an error, warning or
			// exception.
			if (!isShowed())
			{
				show();
			}
		}
	}

	public override void release()
	{
		base.release();

		// The camera is null while hidden, hence the check before releasing it.
		if (frontCamera != null)
		{
			frontCamera.release();
		}

		input.release();
		closeBtn.release();
		enterBtn.release();
		scroll.release();
	}

	//Реализация интерфейса IConsole

	public void addError(object obj)
	{
		addRecord(E_RECORD.ERROR, obj);
	}

	public void addWarning(object obj)
	{
		addRecord(E_RECORD.WARNING, obj);
	}

	public void addDebugle(object obj)
	{
		addRecord(E_RECORD.DEBUGLE, obj);
	}

	public void addException(object obj)
	{
		addRecord(E_RECORD.EXCEPTION, obj);
	}

	public void addMessage(object obj)
	{
		string str;
		if (obj != null)
		{
			// The " > " prefix marks console output; addInput uses " < " for typed commands.
			str = " > " + obj.ToString();
		}
		else
		{
			str = " > (null)";
		}

		addRecord(E_RECORD.MESSAGE, str);
	}

	public void addRecord(E_RECORD recType, object obj)
	{
		// A hidden console opens itself for errors, warnings and exceptions. Other record types
		// are stored without showing it.
		if (!isShowed())
		{
			switch (recType)
			{
				case E_RECORD.ERROR:
				case E_RECORD.WARNING:
				case E_RECORD.EXCEPTION:
					show();
					break;
			}
		}

		string str;
		if (obj == null)
		{
			str = "(null)";
		}
		else
		{
			str = obj.ToString();
		}

		// Records go to the front, so iterating records runs from newest to oldest.
		records.AddFirst(new CRecord(recType, str));
		changed = true;

		// Adding a record to a list of 999 makes 1000 and removes the oldest at once, so the list
		// stays at 999.
		if (records.Count >= 1000)
		{
			records.RemoveLast();
		}
	}

	public override void onGui()
	{
		Utils.clearGuiSkin();

		Rect guiRect = new Rect();
		// Labels span the panel width minus a SCROLL_WIDTH inset on each side.
		guiRect.width = outRect.width - 2 * SCROLL_WIDTH;
		guiRect.x = outRect.x + SCROLL_WIDTH;

		//Расчитывание текущей позиции
		if (changed)
		{
			changed = false;
			sumHeight = 0;

			// Each label's wrapped height at the column width is summed; the scroll bar and the
			// start position below both depend on this total.
			foreach (CRecord rec in records)
			{
				//расчитал высоту записи
				float height = GUI.skin.GetStyle("Label").CalcHeight(new GUIContent(rec.str), guiRect.width);
				sumHeight += height;
			}
		}

		// Start just above the panel bottom in GUI coordinates, shifted down by the scroll
		// position. At absLocate 0 the newest record sits at the bottom. At 1 the list moves by
		// sumHeight - outRect.height + FIELD_HEIGHT, bringing the oldest into view. Example:
		// render height 600 and outRect.y 40 start at 550.
		guiRect.y = Render.getHeight() - outRect.y - DELTA
				+ (sumHeight - outRect.height + FIELD_HEIGHT) * scroll.getAbsLocate();

		foreach (CRecord rec in records)
		{
			//расчитал высоту записи
			guiRect.height = GUI.skin.GetStyle("Label").CalcHeight(new GUIContent(rec.str), guiRect.width);
			// Each record is placed above the previous one, so drawing walks upward from newest to
			// oldest.
			guiRect.y -= guiRect.height;

			// A label is drawn only if it fits wholly between DELTA below the panel top and the
			// panel bottom. A label at least 90% of the render height could never fit, so it is
			// drawn regardless.
			if ((guiRect.y >= Render.getHeight() - outRect.height - outRect.y + DELTA
					&& guiRect.y + guiRect.height <= Render.getHeight() - outRect.y)
					|| guiRect.height >= Render.getHeight() * 0.9f)
			{
				// The shared Label style is recolored before each label, since every record type
				// has its own color.
				GUI.skin.GetStyle("Label").normal.textColor = getRecordColor(rec.type);

				GUI.Label(guiRect, rec.str);
			}
		}

		// The field fills the input row between the CLOSE and ENTER buttons. Its returned text is
		// kept so onAction can run it.
		fieldString = GUI.TextField(new Rect(outRect.x + FIELD_HEIGHT, Render.getHeight() - outRect.y,
				outRect.width - FIELD_HEIGHT * 2, FIELD_HEIGHT), fieldString);
	}

	public override void onPostRender()
	{
		// The half-transparent fill comes first and the white frame last, so the frame stays over
		// the buttons and scroll bar. scroll.draw also recomputes the mover size each frame.
		Render.fillRect(outRect, new Color(0, 0, 0, 0.5f), 0);

		closeBtn.draw();
		enterBtn.draw();
		scroll.draw();

		Render.drawRect(outRect, new Color(1, 1, 1, 1), 0);
	}

	public override bool onConsole(CCommand cmd)
	{
		// Base handling runs first. "clear" then empties the records and sets changed, so
		// sumHeight drops to zero on the next onGui.
		bool founded = base.onConsole(cmd);
		if (cmd.isEqual("clear"))
		{
			records.Clear();
			changed = true;
			return true;
		}

		return founded;
	}

	public override void onConsoleHelp(LinkedList<string> helps)
	{
		addHelp(helps, "help", "print all commands");
		addHelp(helps, "clear", "clear console");
	}

	//должно быть public
	public bool isShowed()
	{
		// Visibility means GUI callbacks are enabled, which show and hide switch on and off.
		return isGuiEnabled();
	}

    //должно быть public
    public void execute(string command)
    {
    	// The typed command is echoed as an INPUT record before it runs.
    	addInput(command);

    	bool founded = false;

    	LinkedList<CObject> all = CObject.getAll();

    	// "help" is matched case-insensitively and is never passed to onConsole.
    	if (command.ToLower() == "help")
    	{
    		founded = true;

    		LinkedList<Type> types = new LinkedList<Type>();
    		LinkedList<string> helps = new LinkedList<string>();

    		foreach (CObject obj in all)
    		{
    			// Help is gathered from one object per type, so several instances of a class add
    			// their lines only once.
    			if (!types.Contains(obj.GetType()))
    			{
    				obj.onConsoleHelp(helps);
    				types.AddLast(obj.GetType());
    			}
    		}

    		foreach (string _str in helps)
    		{
    			addMessage(_str);
    		}
    	}
    	else
    	{
    		bool f = false;

    		CCommand cmd = new CCommand(command);

    		// Every object receives the command, even after another has handled it. founded is
    		// true if any of them returned true.
    		LinkedListNode<CObject> itrObject = all.First;
    		while (itrObject != null)
    		{
    			f = itrObject.Value.onConsole(cmd);
    			if (f)
    			{
    				founded = f;
    			}

    			itrObject = itrObject.Next;
    		}
    	}

    	if (!founded)
    	{
    		addMessage("Unknown command '" + command + "'");
    	}
    }

	//Внутренние переменные и методы

	private Color getRecordColor(E_RECORD rec)
	{
		switch (rec)
		{
			case E_RECORD.ERROR:     return new Color(1, 0, 0, 1);
			case E_RECORD.WARNING:   return new Color(1, 1, 0, 1);
			case E_RECORD.INPUT:     return new Color(0.75f, 0.75f, 0.75f, 1);
			case E_RECORD.EXCEPTION: return new Color(1, 0, 1, 1);
			case E_RECORD.DEBUGLE:   return new Color(0, 0.75f, 0.25f, 1);
			// MESSAGE records, and any type not listed, are white.
			default:                 return new Color(1, 1, 1, 1);
		}
	}

	//Действие по нажатию кнопки
	private void onAction(CButton.E_TYPE type)
	{
		switch (type)
		{
			// CLOSE toggles visibility. Its button stays touchable while hidden, so it is also how
			// the console is reopened.
			case CButton.E_TYPE.CLOSE:
				if (isShowed())
				{
					hide();
				}
				else
				{
					show();
				}

				break;

			case CButton.E_TYPE.ENTER:
				// An empty or null field does nothing. After running, the field is cleared for the
				// next command.
				if (fieldString != null && fieldString.Length > 0)
				{
				    execute(fieldString);
				    fieldString = string.Empty;
				}

				break;
		}
	}

	private void show()
	{
		// A camera with depth 9999 that clears nothing renders after lower-depth cameras and draws
		// over their picture without erasing it.
		frontCamera = new CCamera();
		frontCamera.setDepth(9999);
		frontCamera.setClearFlags(CameraClearFlags.Nothing);
		enablePostRender(frontCamera);

		enableGui();

		// Each opening starts with an empty input field.
		fieldString = string.Empty;
	}

	private void hide()
	{
		// Post-render and GUI are switched off before the camera they used is released.
		disablePostRender();

		disableGui();

		frontCamera.release();
		frontCamera = null;
	}

	private void addInput(object obj)
	{
		string str;
		if (obj != null)
		{
			// The " < " prefix marks typed input, in grey through getRecordColor.
			str = " < " + obj.ToString();
		}
		else
		{
			str = " < (null)";
		}

		addRecord(E_RECORD.INPUT, str);
	}

	//Это класс для прокрутки
	private class CScroll : CObject, ITouched
	{
		CDebugConsole console;
		/// <summary>
		/// Scroll position from 0 (newest records at the bottom) to 1 (list shifted by its whole
		/// overflow).
		/// </summary>
		private float absLocate;
		private CRect mover;
		private CRect line;
		private CRect backRect;

		private Vector2 startTouchPosite;
		private float startMoverY;

		public CScroll(CDebugConsole _console)
		{
			Fwk.getTouch().reg(this);

			console = _console;
			absLocate = 0;

			// line is the track right of the panel, inset by SCROLL_WIDTH at top and bottom.
			// backRect is the FIELD_HEIGHT-wide strip behind it.
			line = new CRect(console.outRect.x + console.outRect.width + SCROLL_WIDTH, console.outRect.y + SCROLL_WIDTH
					, SCROLL_WIDTH, console.outRect.height - SCROLL_WIDTH * 2);
			mover = new CRect(line.x, line.y + line.height - FIELD_HEIGHT
					, line.width, FIELD_HEIGHT);

			backRect = new CRect(console.outRect.x + console.outRect.width, console.outRect.y, FIELD_HEIGHT, console.outRect.height);
		}

		public override void release()
		{
			base.release();
			Fwk.getTouch().unreg(this);
		}

		//Реализация интерфейса ITouched
		public bool isTouchEnabled()
		{
			return console.isShowed();
		}

		public void onTouchBegin(Vector2 posite)
		{
			// The start positions let onTouchMove move the mover by the finger's offset rather
			// than jumping it under the finger.
			startTouchPosite = posite;
			startMoverY = mover.y;
		}

		public Vector2 getTouchCenter()
		{
			return new Vector2(mover.x + mover.width / 2, mover.y + mover.height / 2);
		}

		public void onTouchEnd(Vector2 posite)
		{

		}

		public void onTouchMove(Vector2 posite)
		{
			// New position is the mover's start plus the finger's vertical travel, then clamped to
			// the track.
			mover.y = (startMoverY - startTouchPosite.y + posite.y);

			if (mover.y < line.y)
			{
				mover.y = line.y;
			}
			else if (mover.y + mover.height > line.y + line.height)
			{
				mover.y = (line.y + line.height - mover.height);
			}

			// Normalises to 0..1. Example: track y 50, height 530 and a 265-high mover at y 182.5
			// give (182.5 - 50) / 265 = 0.5.
			absLocate = (mover.y - line.y) / (line.height - mover.height);
		}

		public void onTouchSuccess()
		{

		}

		public bool isTouchSelected(Vector2 touchPosite)
		{
			// The touch area pads the mover by FIELD_HEIGHT on every side.
			CRect smRect = new CRect(mover.x - FIELD_HEIGHT, mover.y - FIELD_HEIGHT, mover.width + 2 * FIELD_HEIGHT, mover.height + 2 * FIELD_HEIGHT);
			return smRect.isCrossed(touchPosite);
		}

		public void draw()
		{
			// The bar shows only when the records are taller than the panel. The mover height is
			// the visible share of the track, e.g. 530 * 550 / 1100 = 265, and its y is rebuilt
			// from absLocate.
			if (console.sumHeight > console.outRect.height)
			{
				mover.height = line.height * (console.outRect.height / console.sumHeight);
				mover.y = line.y + absLocate * (line.height - mover.height);

				Render.fillRect(backRect, new Color(0, 0, 0, 0.5f), 0);

				Render.fillRect(line, new Color(0.5f, 0.5f, 0.5f, 1), 0);
				Render.fillRect(mover, new Color(0, 1, 0, 1), 0);

				Render.drawRect(mover, new Color(1, 1, 1, 1), 0);

				Render.drawRect(backRect, new Color(1, 1, 1, 1), 0);
			}
		}

		public float getAbsLocate()
		{
			return absLocate;
		}
	}

	private class CButton : CObject, ITouched
	{
		public enum E_TYPE
		{
			CLOSE,
			ENTER,
		}

		E_TYPE type;
		CDebugConsole console;

		CRect drawRect;
		CRect selRect;

		Color fillColor;

		public CButton(CDebugConsole _console, E_TYPE _type)
		{
			type = _type;
			console = _console;

			if (type == E_TYPE.CLOSE)
			{
				// Both buttons are FIELD_HEIGHT squares in the input row under the panel: CLOSE at
				// its left end, ENTER at its right.
				drawRect.width = FIELD_HEIGHT;
				drawRect.height = FIELD_HEIGHT;
				drawRect.x = console.outRect.x;
				drawRect.y = console.outRect.y - drawRect.height;
			}
			else
			{
				drawRect.x = console.outRect.x + console.outRect.width - FIELD_HEIGHT;
				drawRect.y = console.outRect.y - FIELD_HEIGHT;
				drawRect.width = FIELD_HEIGHT;
				drawRect.height = FIELD_HEIGHT;
			}


			// selRect widens the touch area by FIELD_HEIGHT on each side of the drawn square.
			selRect.x = drawRect.x - FIELD_HEIGHT;
			selRect.y = drawRect.y - FIELD_HEIGHT;
			selRect.width = drawRect.width + 2 * FIELD_HEIGHT;
			selRect.height = drawRect.height + 2 * FIELD_HEIGHT;

			Fwk.getTouch().reg(this);
			// Calling onTouchEnd sets the resting fill color before the first draw.
			onTouchEnd(Vector2.zero);
		}

		public override void release()
		{
			base.release();
			Fwk.getTouch().unreg(this);
		}

		//Реализация интерфейса ITouched
		public bool isTouchEnabled()
		{
			// CLOSE stays touchable while the console is hidden so it can reopen it; ENTER works
			// only while shown.
			return console.isShowed() || type == E_TYPE.CLOSE;
		}

		public void onTouchBegin(Vector2 posite)
		{
			// A darker fill marks the button as pressed until onTouchEnd restores it.
			if (type == E_TYPE.CLOSE)
			{
				fillColor = new Color(0.5f, 0, 0, 1);
			}
			else if (type == E_TYPE.ENTER)
			{
				fillColor = new Color(0, 0, 0.5f, 1);
			}
		}

		public void onTouchEnd(Vector2 posite)
		{
			if (type == E_TYPE.CLOSE)
			{
				fillColor = new Color(1, 0, 0, 1);
			}
			else if (type == E_TYPE.ENTER)
			{
				fillColor = new Color(0, 0, 1, 1);
			}
		}

		public void onTouchMove(Vector2 posite)
		{

		}

		public void onTouchSuccess()
		{
			// A completed touch is handed to the console's onAction with this button's type.
			console.onAction(type);
		}

		public bool isTouchSelected(Vector2 touchPosite)
		{
			return selRect.isCrossed(touchPosite);
		}

		public Vector2 getTouchCenter()
		{
			return new Vector2(drawRect.x + drawRect.width / 2, drawRect.y + drawRect.height / 2);
		}

		public void draw()
		{
			if (type == E_TYPE.CLOSE)
			{
				// CLOSE is a red square crossed by both diagonals; ENTER is a plain blue square.
				Render.fillRect(drawRect, fillColor, 0);

				Render.drawRect(drawRect, new Color(1, 1, 1, 1), 0);
				Render.drawLine(new Vector2(drawRect.x, drawRect.y)
						, new Vector2(drawRect.x + drawRect.width, drawRect.y + drawRect.height)
						, new Color(1, 1, 1, 1), 0);
				Render.drawLine(new Vector2(drawRect.x, drawRect.y + drawRect.height)
						, new Vector2(drawRect.x + drawRect.width, drawRect.y)
						, new Color(1, 1, 1, 1), 0);
			}
			else if (type == E_TYPE.ENTER)
			{
				Render.fillRect(drawRect, fillColor, 0);

				Render.drawRect(drawRect, new Color(1, 1, 1, 1), 0);
			}
		}
	}

	//Это класс для ввода
	private class CInput : CRelator
	{
		/// <summary>
		/// Seconds between drains of plugin debug text.
		/// </summary>
		private const float ROB_PLUGIN_TIME = 1;

		bool fpsEnable;
		string fps;
		int framesCount;
		float startTime;
		DateTime realStartTime;
		/// <summary>
		/// Once multiexc sets this, no shown code clears it, so onUpdate throws on every update
		/// afterwards.
		/// </summary>
		bool multiException;

		/// <summary>
		/// Accumulates Timer.delta until ROB_PLUGIN_TIME is reached.
		/// </summary>
		float robPluginTime;

		CDebugConsole console;

		public CInput(CDebugConsole _console)
		{
			console = _console;

			robPluginTime = 0;
			fpsEnable = false;
			multiException = false;
			// Its own GameObject and update callback keep the FPS counter and plugin polling
			// running while the console is hidden.
			createGO();
			enableUpdate();
		}

		public override void onConsoleHelp(LinkedList<string> helps)
		{
			addHelp(helps, "fps", "enable/disable fps");
			addHelp(helps, "chcpu", "enable/disable FastCPU");
			addHelp(helps, "config", "out current configuration");
			addHelp(helps, "quit", "quit from game (with detail logging)");

			addHelp(helps, "exc", "make exception (for debug test)");
			addHelp(helps, "multiexc", "generate many exceptions");
			addHelp(helps, "objects", "all objects names");

			addHelp(helps, "system", "system configuration");
			addHelp(helps, "plugins", "plugins info");
			addHelp(helps, "service", "service info");

			addHelp(helps, "datapath", "application data path and StreamingAssets path");
			addHelp(helps, "savepath", "application save path");

			addHelp(helps, "screen", "screen info");

			addHelp(helps, "dimming", "dimming info");

			addHelp(helps, "canurl", "can open url");

			addHelp(helps, "lang", "current language");
		}

		public override bool onConsole(CCommand cmd)
		{
			bool founded = base.onConsole(cmd);
			
			if (cmd.isEqual("exc"))
			{
				int[] ar = new int[4];
				// Index 5 of a four-element array throws IndexOutOfRangeException, which is how
				// this command makes its exception.
				ar[5] = 0;
				
				return true;
			}

			if (cmd.isEqual("multiexc"))
			{
				multiException = true;

				return true;
			}

			if (cmd.isEqual("objects"))
			{
                console.addMessage("All objects count " + CObject.getAll().Count);

				foreach (CObject obj in CObject.getAll())
				{
					console.addMessage(obj.getGeneratedName());
				}

				return true;
			}

			if (cmd.isEqual("fps"))
			{
				// Enabling resets the counters and shows " ?" until the first measured second has
				// passed.
				if (fpsEnable)
				{
				    fpsEnable = false;

				    disableGui();
				}
				else
				{
				    fpsEnable = true;
				    fps = " ?";
				    framesCount = 0;
				    startTime = Time.time;
				    realStartTime = DateTime.Now;

				    enableGui();
				}

				return true;
			}

			if (cmd.isEqual("chcpu"))
			{
				// Toggles the flag, then prints the value read back from Config.
				Config.setFastCpu(!Config.isFastCpu());
				console.addMessage("Current fastCpu: " + Config.isFastCpu());

				return true;
			}

			if (cmd.isEqual("config"))
			{
				console.addMessage("Current config: " + Config.getDescription());
                console.addMessage("Debug enabled: " + Config.isDebugEnabled());
                console.addMessage("FastCpu: " + Config.isFastCpu());
                console.addMessage("Plugins: " + Config.getParams().plugins);
                console.addMessage("Gan account: " + Config.getParams().googleAnalitycsAccount);
                
				return true;
			}

			if (cmd.isEqual("quit"))
			{
				// The framework is released first, so the count and names reported afterwards are
				// the objects that outlived the release. Each line goes to both the file logger
				// and the console.
				Fwk.release();
                
                string str = "All objects count after quit: " + CObject.getAll().Count;
                
                Fwk.getLog().addDebugle(str);
				console.addDebugle(str);

				print("DebugNums after Quit:");

				foreach (CObject obj in CObject.getAll())
				{
					str = "Object name: '" + obj.getGeneratedName() + "'";

					Fwk.getLog().addDebugle(str);
					console.addDebugle(str);

					print(obj.getDebugNum());
				}

				Application.Quit();

				return true;
			}

			if (cmd.isEqual("system"))
			{
				console.addMessage("operatingSystem: " + SystemInfo.operatingSystem);
				console.addMessage("processorType: " + SystemInfo.processorType);
				console.addMessage("processorCount: " + SystemInfo.processorCount);
				console.addMessage("systemMemorySize: " + SystemInfo.systemMemorySize);
				console.addMessage("graphicsMemorySize: " + SystemInfo.graphicsMemorySize);
				console.addMessage("graphicsDeviceName: " + SystemInfo.graphicsDeviceName);
				console.addMessage("graphicsDeviceVendor: " + SystemInfo.graphicsDeviceVendor);
				console.addMessage("graphicsDeviceID: " + SystemInfo.graphicsDeviceID);
				console.addMessage("graphicsDeviceVendorID\t : " + SystemInfo.graphicsDeviceVendorID);
				console.addMessage("graphicsDeviceVersion: " + SystemInfo.graphicsDeviceVersion);
				console.addMessage("graphicsShaderLevel: " + SystemInfo.graphicsShaderLevel);
				console.addMessage("graphicsPixelFillrate: " + SystemInfo.graphicsPixelFillrate);
				console.addMessage("supportsShadows: " + SystemInfo.supportsShadows);
				console.addMessage("supportsRenderTextures: " + SystemInfo.supportsRenderTextures);
				console.addMessage("supportsImageEffects: " + SystemInfo.supportsImageEffects);
				console.addMessage("deviceUniqueIdentifier: " + SystemInfo.deviceUniqueIdentifier);
				console.addMessage("deviceName: " + SystemInfo.deviceName);
				console.addMessage("deviceModel: " + SystemInfo.deviceModel);

				return true;
			}

			if (cmd.isEqual("plugins"))
			{
				console.addMessage("Mode: " + Plugins.getMode());
				return true;
			}

			if (cmd.isEqual("service"))
			{
				console.addMessage("Language: " + Plugins.getService().getLanguage());
				console.addMessage("Bundle identifier: " + Plugins.getService().getBundleIdentifier());
				console.addMessage("Bundle Version: " + Plugins.getService().getBundleVersion());
				// Heap size in bytes divided by 1024*1024 gives megabytes: 52428800 bytes prints
				// 50Mb.
				console.addMessage("Heap size: " + (float)Plugins.getService().getHeapSize()/(1024*1024) + "Mb");
				console.addMessage("Mac address: " + Plugins.getService().getMacAddress());
				console.addMessage("Device identifier: " + Plugins.getService().getDeviceIdentifier());
				return true;
			}

			if (cmd.isEqual("datapath"))
			{
                console.addMessage("Application data folder: " + Application.dataPath);
                console.addMessage("Application StreamAssets: " + Platform.getResourcesPath());
				return true;
			}

            if (cmd.isEqual("savepath"))
            {
                console.addMessage("Application save folder: " + Platform.getSavePath());
				return true;
            }

			if (cmd.isEqual("screen"))
			{
				console.addMessage("screen width = " + Screen.width);
				console.addMessage("screen height = " + Screen.height);
				console.addMessage("render width = " + Render.getWidth());
				console.addMessage("render height = " + Render.getHeight());
				console.addMessage("camera posite = " + Camera.main.transform.position.x + ", " + Camera.main.transform.position.y);
				console.addMessage("camera size = " + Camera.main.orthographicSize);
				console.addMessage("camera ortho = " + Camera.main.orthographic);

				return true;
			}

			if (cmd.isEqual("dimming"))
			{
				console.addMessage("dimming enabled = " + Plugins.getService().isDimmingEnabled());
				return true;
			}

			if (cmd.isEqual("canurl"))
			{
				// canurl needs a URL as its second token. Without one it falls through and returns
				// only the base result.
				if (cmd.getCount() > 1)
				{
					message("Can open url: '" + cmd.get(1) + "' = " + Plugins.getService().isCanOpenUrl(cmd.get(1)));
					return true;
				}
			}
			else if (cmd.isEqual("lang"))
			{
				console.addMessage("language: " + Plugins.getService().getLanguage());
				return true;
			}

			return founded;
		}

		public override void onUpdate()
		{
			if (fpsEnable)
			{
			    // Frames are counted each update. The rate is computed once at least one second of
			    // Time.time has passed.
			    framesCount++;
			    if (Time.time - startTime >= 1.0f)
			    {
			        DateTime current = DateTime.Now;

			        // Wall time uses only seconds and milliseconds within the minute, adding 60
			        // when the minute rolls over. Start 58.900 and now 0.100 give -58.8 + 60 = 1.2
			        // seconds.
			        float startMillisPart = (float)realStartTime.Millisecond / 1000.0f;
			        float startMillis = startMillisPart + (float)realStartTime.Second;

			        float currentMillisPart = (float)current.Millisecond / 1000.0f;
			        float currentMillis = currentMillisPart + (float)current.Second;

			        float seconds = currentMillis - startMillis;
			        if (seconds < 0)
			        {
			            seconds += 60.0f;
			        }

			        float gfps = (float)framesCount / seconds;
			        // Truncates to two decimals: 59.876 becomes 59.87.
			        gfps = (int)(gfps * 100.0f) / 100.0f;

			        fps = "FPS: " + gfps;

			        framesCount = 0;
			        startTime = Time.time;
			        realStartTime = DateTime.Now;
			    }
			}

			robPluginTime += Timer.delta;
			// About once a second, all queued plugin debug text is drained until robDebug returns
			// null or an empty string.
			if (robPluginTime >= ROB_PLUGIN_TIME)
			{
				robPluginTime = 0;

				for (string rec = Plugins.robDebug(); rec != null && rec != string.Empty; rec = Plugins.robDebug())
				{
					console.addDebugle("Plugins: " + rec);
				}
			}

			if (multiException)
			{
				// Throws IndexOutOfRangeException on every update while multiException is set.
				int[] ar = new int[4];
				ar[5] = 0;
			}
		}

		public override void onGui()
		{
			if (fpsEnable)
			{
				Utils.clearGuiSkin();
			    GUI.skin.GetStyle("Label").normal.textColor = new Color(1, 0, 1, 1);
			    // A magenta 100 by 30 label at the right end of the bottom strip.
			    GUI.Label(new Rect(Render.getWidth() - 100, Render.getHeight()-FIELD_HEIGHT, 100, FIELD_HEIGHT), fps);
			}
		}
	}
}
