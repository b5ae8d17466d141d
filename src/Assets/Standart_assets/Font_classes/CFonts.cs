/*
 * Holds one font and loads it lazily: the constructor and update only set a flag, and reinit, run
 * when isNeedReinit is true, loads the font.
 */
using System;
using System.Collections.Generic;

public class CFonts : CObject
{
	private bool inited;

	private bool needReinit;
	
	//fonts
	
	private CFont font;

	public CFonts(CGame _game) 
	{
		update();
	}

	public void update()
	{
		needReinit = true;
	}

	public bool isNeedReinit()
	{
		return needReinit;
	}

	public void reinit()
	{
		needReinit = false;
		font = new CFont(Fwk.getResMgr().getResource("@x@/en2.fnt").getFont());	
		inited = true;
	}

	public override void release()
	{
		base.release();
		// Before reinit there is no font to release.
		if (inited)
		{
			font.release();
		}
	}

	public CFont getFont()
	{
		return font;
	}
	
	/// <summary>
	/// Lists the path that reinit loads.
	/// </summary>
	public virtual LinkedList <String> getFiles()
    {
    	LinkedList <String> rc = new LinkedList <String>();
        rc.AddLast("@x@/en2.fnt");
        
        return rc;
    }
}
