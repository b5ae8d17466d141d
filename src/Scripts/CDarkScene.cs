/*
 * Adds a full-screen black dimming layer to a scene, driven by a list of requests keyed by an
 * owner object. While the newest request is not marked void, the layer fades toward half opacity;
 * otherwise it fades out, both at 1.5 alpha per second. A request can carry a depth, and the layer
 * sits at the newest request's depth, or at -10 when it has none. init() must run before
 * process(), draw() or any push, because it creates the list and the layer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class CDarkScene : CScene
{
	/// <summary>
	/// One dimming request: its owner, whether it asks for no dimming, and an optional depth.
	/// </summary>
	private class CPush
	{
		public object parent;

		public bool pushZ;

		public float z;

		public bool pushVoid;

		public CPush(object _parent, bool _pushVoid, bool _pushZ, float _z)
		{
			this.parent = _parent;
			this.pushVoid = _pushVoid;
			this.pushZ = _pushZ;
			this.z = _z;
		}
	}

	private const float ALPHA_SPEED = 1.5f;

	private const float MAX_ALPHA = 0.5f;

	public CScenesMgr scenesMgr;

	private CTexture pixelTex;

	private CImage pixel;

	private LinkedList<CDarkScene.CPush> pushes;

	public CDarkScene(CScenesMgr _mgr, object param) : base(_mgr, param)
	{
		this.scenesMgr = _mgr;
	}

	public override void init()
	{
		base.init();
		this.pixelTex = new CTexture();
		this.pixelTex.width = 1;
		this.pixelTex.height = 1;
		// A 1×1 black texture, stretched to the screen size below.
		this.pixelTex.orignTex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
		((Texture2D)this.pixelTex.orignTex).SetPixel(0, 0, Color.black);
		((Texture2D)this.pixelTex.orignTex).Apply();
		this.pixel = new CImage(this.pixelTex);
		this.pixel.setPositeZ(-10f);
		this.pixel.setScale2(Render.getWidth(), Render.getHeight());
		this.pixel.setAlpha(0f);
		this.pushes = new LinkedList<CDarkScene.CPush>();
	}

	public override void release()
	{
		if (this.isInited())
		{
			UnityEngine.Object.DestroyImmediate(this.pixelTex.orignTex);
			this.pixel.release();
		}
		base.release();
	}

	public override void process()
	{
		base.process();
		if (this.pushes.Count > 0 && !this.pushes.Last.Value.pushVoid)
		{
			// Starting from 0, the layer reaches 0.5 after a third of a second.
			if (this.pixel.getAlpha() < MAX_ALPHA)
			{
				this.pixel.setAlpha(this.pixel.getAlpha() + ALPHA_SPEED * Timer.delta);
				if (this.pixel.getAlpha() > MAX_ALPHA)
				{
					this.pixel.setAlpha(MAX_ALPHA);
				}
			}
		}
		else if (this.pixel.getAlpha() > 0f)
		{
			this.pixel.setAlpha(this.pixel.getAlpha() - ALPHA_SPEED * Timer.delta);
			if (this.pixel.getAlpha() < 0f)
			{
				this.pixel.setAlpha(0f);
			}
		}
	}

	public override void draw()
	{
		base.draw();
		if (this.pixel.getAlpha() > 0f)
		{
			this.pixel.draw();
		}
	}

	public void pushDark(object _parent, bool _pushVoid)
	{
		this.pushes.AddLast(new CDarkScene.CPush(_parent, _pushVoid, false, 0f));
	}

	public void pushDark(object _parent)
	{
		this.pushes.AddLast(new CDarkScene.CPush(_parent, false, false, 0f));
	}

	public void restoreDark(object parent)
	{
		for (LinkedListNode<CDarkScene.CPush> linkedListNode = this.pushes.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
		{
			// Owners are matched by reference, and only the first matching entry is removed.
			if (linkedListNode.Value.parent == parent)
			{
				this.pushes.Remove(linkedListNode);
				break;
			}
		}
		// Depth follows the newest remaining request, or falls back to -10.
		if (this.pushes.Count > 0 && this.pushes.Last.Value.pushZ)
		{
			this.pixel.setPositeZ(this.pushes.Last.Value.z);
		}
		else
		{
			this.pixel.setPositeZ(-10f);
		}
	}

	public void locateDarkZ(object parent, float newZ)
	{
		for (LinkedListNode<CDarkScene.CPush> linkedListNode = this.pushes.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
		{
			if (linkedListNode.Value.parent == parent)
			{
				linkedListNode.Value.z = newZ;
				linkedListNode.Value.pushZ = true;
				break;
			}
		}
		if (this.pushes.Count > 0 && this.pushes.Last.Value.pushZ)
		{
			this.pixel.setPositeZ(this.pushes.Last.Value.z);
		}
		else
		{
			this.pixel.setPositeZ(-10f);
		}
	}

	protected void setDarkCamera(Camera camera)
	{
		this.pixel.setCamera(camera);
	}
}
