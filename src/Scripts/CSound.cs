/*
 * Holds a sound's file name and looping flag, plus its CSoundsMgr source and queue. getVolume is
 * fixed at 1.
 */
using System;

public class CSound
{
	protected String fileName;
	protected Boolean looped;
	protected CSoundsMgr.CSource source;
	protected CSoundsMgr.CQueue queue;

	public String getFileName()
	{
		return fileName;
	}

	public Boolean isLooped()
	{
		return looped;
	}

	protected Single getVolume()
	{
		return 1;
	}
}
