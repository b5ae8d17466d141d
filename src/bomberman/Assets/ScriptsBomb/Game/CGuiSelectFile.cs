/*
 * Runs a file browser window over one directory. findFiles fills the records with a parent entry,
 * the subdirectories and the files with the wanted extension, then sizes and centres the window to
 * fit. Each onWindow pass draws the records as coloured cells, hit-tests touches against them,
 * enters directories on a double tap and builds the full path on Open or Save. The caller polls
 * getResult: -1 while open, 0 after a touch outside the window, and 1 once getFilePath holds the
 * chosen path.
 */
using System.IO;

using UnityEngine;

public class CGuiSelectFile : CRelator
{
	private enum E_CLICK
	{
		NONE,
		DOWN,
		UP
	}
	
	private enum E_RECORD
	{
	    DIR,
		PARENT,
		FILE
	}
	
	private struct SRecord
	{
		public string name;
		public string fullPath;
		public E_RECORD type;
		
		public SRecord(string _fullPath, E_RECORD _type)
		{
			type = _type;
			fullPath = _fullPath;

			if(type == E_RECORD.PARENT)
				name = fullPath;
			else
				name = Path.GetFileName(fullPath);
		}
	}
	
	private const float GUI_DELTA_X = 10;
	private const float GUI_DELTA_Y = 20;
	private const float GUI_WIDTH = 100;
	private const float GUI_HEIGHT = 30;
	private const float DOUBLE_CLICK_TIME = 0.5f;
	/// <summary>
	/// Rows per column are the record count divided by this and rounded up, so it caps the column
	/// count: 10 records give 2 rows and 5 columns.
	/// </summary>
	private const int RECORDS_PER_WIDTH = 8;

	private SRecord[] records;
	private string location;
	private string extension;
	private string fileName;
	private int selected;
	private bool blocked;
	private E_CLICK click;
	private bool save;
	private Rect windowRect;
	private float lastClickTime;
	private int result;
	private int lastClickIndex;
	
	public CGuiSelectFile(string _location, string _extension, bool _save, string selectedFile)
	{
		location = _location;
		// A missing directory falls back to the platform save path before being made absolute.
		if(!Directory.Exists(location))
			location = Platform.getSavePath();
		location = Path.GetFullPath(location);
		extension = _extension;
		save = _save;

		createGO();
        enableGui();

		findFiles(selectedFile);
		result = -1;
	}
	
	public CGuiSelectFile(string _location, string _extension, bool _save)
	{
		location = _location;
		if(!Directory.Exists(location))
			location = Platform.getSavePath();
		location = Path.GetFullPath(location);
		extension = _extension;
		save = _save;

		createGO();
        enableGui();

		findFiles();
		result = -1;
	}

	// CRelator
	
    public override void onGui()
	{
	    // Once any result is set, the window is no longer drawn.
	    if(result >= 0)
			return;
		
		GUI.Window(0, windowRect, onWindow, "Select file");
    }

	public string getFilePath()
	{
		return fileName;
	}
	
	public int getResult()
	{
		return result;
	}
	
	// private
	
	private void onWindow(int id)
	{
		// A record hit sets blocked, so the following onWindow call returns without drawing or
		// hit-testing.
		if(blocked)
		{
			blocked = false;
			return;
		}
		
		float x = GUI_DELTA_X;
		float y = GUI_DELTA_Y;
		
		CRect rect;
		
		bool selectDouble = false;
		
		int recordsPerHeight = records.Length / RECORDS_PER_WIDTH;
		if(records.Length % RECORDS_PER_WIDTH != 0)
			++recordsPerHeight;
		
		if(Fwk.getTouch().isDown())
		{
			rect.x = windowRect.x;
			rect.width = windowRect.width;
			// Flips the window's top-origin y into the bottom-origin space that the touch position
			// is compared in; the record cells below get the same flip.
			rect.y = Render.getHeight() - windowRect.y - windowRect.height;
			rect.height = windowRect.height;
			
			if(!rect.isCrossed(Fwk.getTouch().getPosite2()))
				result = 0;
			
			// A double tap is timed between two presses: a press that follows a release and comes
			// within DOUBLE_CLICK_TIME of the previous press sets selectDouble.
			if(click == E_CLICK.NONE)
			{
				click = E_CLICK.DOWN;
				lastClickTime = Time.time;
			}
			else if(click == E_CLICK.UP)
			{
				if(Time.time - lastClickTime < DOUBLE_CLICK_TIME)
					selectDouble = true;
				
				click = E_CLICK.DOWN;
				lastClickTime = Time.time;
			}
		}
		else if(Fwk.getTouch().isUp() && click == E_CLICK.DOWN)
			click = E_CLICK.UP;
		
		GUI.Label(new Rect(x, y, 320, 50), location);
		y += 70;
		
		for(int i = 0; i < records.Length; i++)
		{
			rect = new CRect(x, y, GUI_WIDTH, GUI_HEIGHT);
			GUI.Label(rect.toUnityRect(), records[i].name);
			
			rect.x = rect.x + windowRect.x;
			rect.y = Render.getHeight() - rect.y - windowRect.y - rect.height;

			if(Fwk.getTouch().isDown() && rect.isCrossed(Fwk.getTouch().getPosite2()))
			{
				blocked = true;
				selected = i;
				
				if(records[i].type == E_RECORD.FILE)
					fileName = records[i].name;
				else
					fileName = string.Empty;
				
				// Only a second tap on the same parent or directory entry navigates; files are
				// just selected.
				if(selectDouble && lastClickIndex == selected && records[selected].type != E_RECORD.FILE)
				{
					if(records[selected].type == E_RECORD.PARENT)
					{
						// GetDirectoryName returns null at a root, so the location then stays as
						// it is.
						location = Path.GetDirectoryName(location) ?? location;

						// findFiles replaces records, so the loop stops here instead of indexing
						// the new array with the old counter.
						findFiles();
						selectDouble = false;
						
						selected = -1;
						break;
					}
					
					if(records[selected].type == E_RECORD.DIR)
					{
						location = records[selected].fullPath;

						findFiles();
						selectDouble = false;
						
						selected = -1;
						break;
					}
				}
				
				lastClickIndex = selected;
			}
			
			if(selected >= 0 && selected == i)
				Render.fillRect(rect, Color.black, 0);
			else if(records[i].type == E_RECORD.PARENT)
				Render.fillRect(rect, Color.red, 0);
			else if(records[i].type == E_RECORD.DIR)
				Render.fillRect(rect, Color.blue, 0);
			else
				Render.fillRect(rect, Color.green, 0);

			// After the last row of a column, x moves right 110 and y returns to 90, the same
			// start as 20+70 above.
			if((i + 1) % recordsPerHeight == 0)
			{
				y = 90;
				x += 110;
			}
			else
				y += 50;
		}
		
		y = 80 + 50 * recordsPerHeight + GUI_HEIGHT;
		x = GUI_DELTA_X;
		
		if(save)
			fileName = GUI.TextArea(new Rect(x, y, 870, GUI_HEIGHT), fileName);
		else
			GUI.TextArea(new Rect(x, y, 870, GUI_HEIGHT), fileName);
		
		y += 50;
		x += 770;
		
		if(GUI.Button(new Rect(x, y, GUI_WIDTH, GUI_HEIGHT), !save ? "Open" : "Save") && fileName != null && fileName.Length > 0)
		{
			fileName = location + Platform.getSlash() + fileName;
			// Appends the extension unless the last three characters already equal it, ignoring
			// case: with extension txt, level becomes level.txt and a.TXT is kept.
			if(fileName.Length < 3 || string.Compare(fileName.Substring(fileName.Length - 3, 3), extension, true) != 0)
				fileName += "." + extension;
			result = 1;
		}
    }
	
	private void findFiles(string selectedFile = null)
	{
		string[] files = Directory.GetFiles(location, "*." + extension);
		string[] dirs = Directory.GetDirectories(location);
		selected = -1;
		lastClickIndex = -1;
		fileName = string.Empty;

		// Slot 0 is the parent entry, then directories, then files, which is also the drawing
		// order.
		records = new SRecord[files.Length + dirs.Length + 1];
		
		for(int i = 0; i < files.Length; i++)
	       records[1 + dirs.Length + i] = new SRecord(files[i], E_RECORD.FILE);
		for(int i = 0; i < dirs.Length; i++)
			records[1 + i] = new SRecord(dirs[i], E_RECORD.DIR);
		records[0] = new SRecord("../", E_RECORD.PARENT);

		click = E_CLICK.NONE;
		
		int recordsPerHeight = records.Length / RECORDS_PER_WIDTH;
		if(records.Length % RECORDS_PER_WIDTH != 0)
			++recordsPerHeight;
		
		windowRect.width = 870 + GUI_DELTA_X * 2;
		// The width is 890; the height gives 50 per row plus room for the path label, text field
		// and button, so 3 rows give 360.
		windowRect.height = 50 * recordsPerHeight + 120 + 90;
		
		windowRect.x = Render.getHalfWidth() - windowRect.width / 2;
		windowRect.y = Render.getHalfHeight() - windowRect.height / 2;
		
		// Preselects a file whose name matches, so it also appears in the text field.
		if(selectedFile != null)
		{
			for(int i = 0; i < records.Length; i++)
				if(records[i].type == E_RECORD.FILE && Path.GetFileName(records[i].name) == selectedFile)
				{
					selected = i;
					fileName = records[i].name;
					break;
				}
		}
    }
}
