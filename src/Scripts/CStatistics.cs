/*
 * Keeps a running estimate of video memory for the console commands video and mem. Each texture
 * counts 4 bytes per pixel, so 1024x1024 adds 4,194,304 bytes, shown as 4Mb. mem adds
 * GC.GetTotalMemory(true), which forces a collection first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CStatistics : CObject
{
	private Int64 bytes;
	private Int64 videoBytes;

	public CStatistics()
	{

	}
	public void addVideoMem(Int32 _bytes)
	{
		videoBytes += _bytes;
		bytes += _bytes;
	}
	public void addVideoMem(Texture2D tex)
	{
		addVideoMem(tex.width * tex.height * 4);
	}
	public void freeVideoMem(Int32 _bytes)
	{
		videoBytes -= _bytes;
		bytes -= _bytes;
	}
	public void freeVideoMem(Texture2D tex)
	{
		freeVideoMem(tex.width * tex.height * 4);
	}
	public override void onConsoleHelp(LinkedList<String> helps)
	{
		addHelp(helps, "video", "video mem");
		addHelp(helps, "mem", "all mem");
	}
	public override Boolean onConsole(CCommand cmd)
	{
		Boolean result = base.onConsole(cmd);

		if (cmd.isEqual("video"))
		{
			// Integer division truncates, so one byte short of 4 MB shows as 3Mb.
			message("video mem: " + (videoBytes / 1048576).ToString() + "Mb");
			return true;
		}
		else if (cmd.isEqual("mem"))
		{
			message("all mem: " + ((GC.GetTotalMemory(true) + videoBytes) / 1048576).ToString() + "Mb");
			return true;
		}
		return result;
	}
}
