/*
 * Loading screen that fills its progress image from the resource manager's cache progress every
 * frame. init() builds a GUI camera of depth 1, a full-screen pale background at z 4.01 and three
 * images placed around mid-screen. release() frees them only if init() ran, releasing the camera
 * before the base class and the images after it. prog is only zeroed, by init() and reset().
 */
using System.Collections.Generic;
using UnityEngine;
public class CLoadScene : CScene
{
	public float prog;

	private CCamera guiCamera;

	private CDynamicImage back;

	private CImage back2;

	private CImage back3;

	private CPixel pixel;

	private CImage backTop;

	public CLoadScene(CScenesMgr _mgr, object param) : base(_mgr, param)
	{
	}

	public override void init()
	{
		base.init();
		this.guiCamera = new CCamera();
		this.guiCamera.setDepth(1f);
		this.pixel = new CPixel(Utils.hexToColor(0xfcfdfa));
		this.backTop = new CImage(this.pixel.getTexture());
		this.backTop.setScale2(Render.getWidth(), Render.getHeight());
		this.backTop.setPosite(0f, 0f, 4.01f);
		this.back = new CDynamicImage("@x@/loading_.png");
		this.back.setCamera(this.guiCamera);
		this.back.setPosite2(Render.getWidth() / 2f - this.back.getSizeX() / 2f, Render.getHeight() * 0.5f + this.back.getSizeY() * 0.16f);
		this.back.setPositeZ(2f);
		this.back.setColor(Utils.hexToColor(0xc0c0c0));
		// TO_UP together with setProgress in process() drives the fill of this image.
		this.back.setType(E_DYNAMIC_IMAGE.TO_UP);
		this.back2 = new CImage("@x@/loading_.png");
		this.back2.setCamera(this.guiCamera);
		// Positioned from back's size so it lines up exactly with the progress image.
		this.back2.setPosite2(Render.getWidth() / 2f - this.back.getSizeX() / 2f, Render.getHeight() * 0.5f + this.back.getSizeY() * 0.16f);
		this.back2.setPositeZ(2.2f);
		this.back3 = new CImage("@x@/loading.png");
		this.back3.setCamera(this.guiCamera);
		this.back3.setPosite2(Render.getWidth() / 2f - 0.38f * this.back.getSizeX(), Render.getHeight() * 0.5f - this.back.getSizeY() * 0.5f);
		this.back3.setPositeZ(2.2f);
		this.back3.setAlpha(1f);
		this.prog = 0f;
	}

	public override void release()
	{
		if (this.isInited())
		{
			this.guiCamera.release();
		}
		base.release();
		if (this.isInited())
		{
			this.back.release();
			this.back2.release();
			this.back3.release();
			this.backTop.release();
			this.pixel.release();
		}
	}

	public override void process()
	{
		base.process();
		this.back.setProgress(Fwk.getResMgr().getCacheProgress());
	}

	public void reset()
	{
		this.prog = 0f;
	}

	public override void draw()
	{
		base.draw();
		this.back.draw();
		this.back2.draw();
		this.back3.draw();
		this.backTop.draw();
	}

	/// <summary>
	/// Resources to preload, merged with the base class's list.
	/// </summary>
	public override LinkedList<string> getFiles()
	{
		LinkedList<string> linkedList = new LinkedList<string>();
		linkedList.AddLast("@x@/gui.bin");
		linkedList.AddLast("@x@/gui.png");
		linkedList.AddLast("@x@/loading_.png");
		linkedList.AddLast("@x@/loading_.bin");
		linkedList.AddLast("@x@/loading.png");
		linkedList.AddLast("@x@/loading.bin");
		base.catFiles(linkedList, base.getFiles());
		return linkedList;
	}
}
