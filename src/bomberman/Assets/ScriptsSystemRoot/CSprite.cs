/*
 * Draws one mesh per frame from the mesh manager and plays animations, each a list of frame
 * indices with one shared frame duration. create registers use of the sprite data, which release
 * gives back, and caches each frame's bounds size and min corner. setTransform rebuilds the meshes
 * and those caches. The animation clock advances only when process is called, stepping forwards or
 * backwards through the current animation and optionally looping. Subclasses react to frame and
 * transform changes through the protected hooks.
 */
using UnityEngine;

public class CSprite : CDrawableMesh, IObject3D, IDrawable, IPreDrawable, ISprite
{
	private int curFrame;
	private int curAnimFrame;
	private int curAnim;
	private float sumAnimTime;
	private bool playing;
	private bool paused;
	private bool looped;
	private bool fronted;
	private float animSpeed;
	private E_TRANSFORM trans;
	private CSpriteData spriteData;
	private Mesh[] meshes;
	/// <summary>
	/// Indexed by frame number; filled from mesh bounds in create and setTransform and read by the
	/// getFrame* methods, getSize and getMin.
	/// </summary>
	private Vector3[] sizes;
	private Vector3[] mins;
	
	public CSprite(CSpriteData _spriteData, CTexture tex) : base(tex)
	{
		create(_spriteData, tex, E_TRANSFORM.NONE);
	}
	
	public CSprite(string spriteName, string texName) : base(texName)
	{
		create(Fwk.getResMgr().getResource(spriteName).getSprite(), Fwk.getResMgr().getResource(texName).getTexture(), E_TRANSFORM.NONE);
	}
	
	// IReleasable
	public override void release()
	{
		base.release();
		
		Fwk.getMeshMgr().unuseData(spriteData);
	}
	
	public CSprite cloneSprite()
	{
		return new CSprite(spriteData, getTexture());
	}
	
	public int getFramesCount()
	{
		return meshes.Length;
	}
	
	public int getAnimsCount()
	{
		return spriteData.animates.Length;
	}
	
	public int getCurAnim()
	{
		return curAnim;
	}
	
	public int getCurAnimFramesCount()
	{
		// Needs setAnim first: curAnim starts at -1, so any call that indexes animates or times by
		// curAnim fails until then.
		return spriteData.animates[curAnim].Length;
	}
	
	public int getAnimFramesCount(int animIndex)
	{
		return spriteData.animates[animIndex].Length;
	}
	
	public int getCurAnimFrame()
	{
		return curAnimFrame;
	}
	
	public int getCurFrame()
	{
		return curFrame;
	}
	
	public float getAnimTime(int animIndex)
	{
		return spriteData.times[animIndex];
	}
	
	public int getAnimFrame(int animNum, int frameNum)
	{
		return spriteData.animates[animNum][frameNum];
	}
	
	public void stopAnim()
	{
		playing = false;
		paused = false;
	}
	
	public void pauseAnim()
	{
		paused = true;
	}
	
	public void resumeAnim()
	{
		paused = false;
	}
	
	public void playAnim()
	{
		playAnim(false, true);
	}
	
	/// <summary>
	/// Resets only the clock; the current frame stays where it is.
	/// </summary>
	public void playAnim(bool _looped, bool _fronted)
	{
		looped = _looped;
		playing = true;
		paused = false;
		fronted = _fronted;
		sumAnimTime = 0;
	}
	
	public void playAnim(bool _looped)
	{
		playAnim(_looped, true);
	}
	
	public void setAnim(int _curAnim)
	{
		playing = false;
		paused = false;
		curAnim = _curAnim;
		
		// Shows the animation's first frame; the sprite stays stopped there until playAnim.
		setAnimFrame(0);
	}
	
	public bool isAnimPlaying()
	{
		return playing;
	}
	
	public bool isAnimLooped()
	{
		return looped;
	}
	
	public bool isAnimFronted()
	{
		return fronted;
	}
	
	public void setFrame(int newFrame)
	{
		if(newFrame >= 0 && newFrame < getFramesCount())
		{
			// Setting the current frame again skips both hooks; onWillChangeFrame still sees the
			// old curFrame.
			if(curFrame != newFrame)
			{
				onWillChangeFrame(newFrame);
				curFrame = newFrame;
			    onChangeFrame();
			}
		}
		else
			error("Error frame index'");
	}
	
	public void setAnimFrame(int newFrame)
	{
		// Out-of-range indices are silently ignored here, while setFrame reports them as an error.
		if(newFrame >= 0 && newFrame < spriteData.animates[curAnim].Length)
		{
			curAnimFrame = newFrame;
			setFrame(spriteData.animates[curAnim][curAnimFrame]);
		}
	}
	
	public bool isAnimEnded()
	{
		// True only for a non-looping animation that sits on its last frame (its first when
		// playing backwards) and has already spent a full frame time there.
		if(!looped && sumAnimTime >= spriteData.times[curAnim])
		{
			if(fronted)
				return curAnimFrame >= spriteData.animates[curAnim].Length - 1;
			
			return curAnimFrame <= 0;
		}
		
		return false;
	}
	
	public float getAnimSumTime(int anim)
	{
		// Total length is the frame time times the frame count, e.g. 0.1 over 8 frames gives 0.8.
		return spriteData.times[anim] * spriteData.animates[anim].Length;
	}
	
	public virtual void process()
	{
		process(Timer.delta);
	}
	
	public virtual void process(float time)
	{
		if(playing && !paused)
		{
			if(fronted)
			{
				// Stops on the end frame only after that frame has been shown for a full frame
				// time.
				if(curAnimFrame == spriteData.animates[curAnim].Length - 1 && !looped && sumAnimTime >= spriteData.times[curAnim])
					playing = false;
			}
			else
			{
				if(!looped && curAnimFrame == 0 && sumAnimTime >= spriteData.times[curAnim])
					playing = false;
			}
			
			// Steps once for each whole frame time accumulated, and the new time is added only
			// after stepping. Example with frame time 0.1 and delta 0.25: the first call steps
			// nothing and holds 0.25; the next steps twice and holds 0.05+0.25 = 0.30.
			while(playing && sumAnimTime >= spriteData.times[curAnim])
			{
				sumAnimTime -= spriteData.times[curAnim];
				
				if(fronted)
				{
					if(curAnimFrame < spriteData.animates[curAnim].Length - 1)
						setAnimFrame(curAnimFrame + 1);
					else if(looped)
						setAnimFrame(0);
					else
						break;
				}
				else
				{
					if(curAnimFrame > 0)
						setAnimFrame(curAnimFrame - 1);
					else if(looped)
						setAnimFrame(spriteData.animates[curAnim].Length - 1);
					else
						break;
				}
			}
			
			// animSpeed scales the clock: 2 plays twice as fast, and 0 freezes frames while the
			// sprite still counts as playing.
			sumAnimTime += time * animSpeed;
		}
	}
	
	public void setTransform(E_TRANSFORM _trans)
	{
		if(this.trans != _trans)
		{
			this.trans = _trans;
			// Does nothing if the transform is unchanged. The hook runs before the meshes and
			// caches are replaced, so it still sees the old frame geometry.
			onChangeTransform();
			
			meshes = Fwk.getMeshMgr().getMeshes(spriteData, getTexture(), trans);
			
			sizes = new Vector3[meshes.Length];
			for(int i = 0; i < meshes.Length; ++i)
				sizes[i] = meshes[i].bounds.size;
			
			mins = new Vector3[meshes.Length];
			for(int i = 0; i < meshes.Length; ++i)
				mins[i] = meshes[i].bounds.min;
		}
	}
	
	public E_TRANSFORM getTransform()
	{
		return trans;
	}
	
	public Vector3 getFrameSize(int frameNum)
	{
		return sizes[frameNum];
	}
	
	public Vector2 getFrameSize2(int frameNum)
	{
		return getFrameSize(frameNum);
	}
	
	public float getFrameSizeX(int frameNum)
	{
		return getFrameSize(frameNum).x;
	}
	
	public float getFrameSizeY(int frameNum)
	{
		return getFrameSize(frameNum).y;
	}
	
	public float getFrameSizeZ(int frameNum)
	{
		return getFrameSize(frameNum).z;
	}
	
	public Vector3 getFrameMax(int frameNum)
	{
		// Max is min plus size; the Vector2 variants drop z through Unity's implicit Vector3 to
		// Vector2 conversion.
		return mins[frameNum] + sizes[frameNum];
	}
	
	public Vector2 getFrameMax2(int frameNum)
	{
		return getFrameMax(frameNum);
	}
	
	public float getFrameMaxX(int frameNum)
	{
		return getFrameMax(frameNum).x;
	}
	
	public float getFrameMaxY(int frameNum)
	{
		return getFrameMax(frameNum).y;
	}
	
	public float getFrameMaxZ(int frameNum)
	{
		return getFrameMax(frameNum).z;
	}
	
	public Vector3 getFrameMin(int frameNum)
	{
		return mins[frameNum];
	}
	
	public Vector2 getFrameMin2(int frameNum)
	{
		return getFrameMin(frameNum);
	}
	
	public float getFrameMinX(int frameNum)
	{
		return getFrameMin(frameNum).x;
	}
	
	public float getFrameMinY(int frameNum)
	{
		return getFrameMin(frameNum).y;
	}
	
	public float getFrameMinZ(int frameNum)
	{
		return getFrameMin(frameNum).z;
	}
	
	public Vector3 getFrameCenter(int frameNum)
	{
		// The centre of the frame's bounds, halfway between min and max.
		return mins[frameNum] + sizes[frameNum] / 2;
	}
	
	public Vector2 getFrameCenter2(int frameNum)
	{
		return getFrameCenter(frameNum);
	}
	
	public float getFrameCenterX(int frameNum)
	{
		return getFrameCenter(frameNum).x;
	}
	
	public float getFrameCenterY(int frameNum)
	{
		return getFrameCenter(frameNum).y;
	}
	
	public float getFrameCenterZ(int frameNum)
	{
		return getFrameCenter(frameNum).z;
	}
	
	public void setAnimSpeed(float speed)
	{
		animSpeed = speed;
	}
	
	public float getAnimSpeed()
	{
		return animSpeed;
	}
	
	public float getAnimCurTime()
	{
		return sumAnimTime;
	}
	
	public void setAnimCurTime(float time)
	{
		sumAnimTime = time;
	}
	
	// ISprite
	
	public override Vector3 getSize()
	{
		return sizes[curFrame];
	}
	
	public override Vector3 getMin()
	{
		return mins[curFrame];
	}
	
	public Vector2 getCurLinkingPosite()
	{
		return getLinkingPosite(curFrame);
	}
	
	public float getCurLinkingPositeX()
	{
		return getCurLinkingPosite().x;
	}
	
	public float getCurLinkingPositeY()
	{
		return getCurLinkingPosite().y;
	}
	
	public Vector2 getLinkingPosite(int frame)
	{
		// Read from the sprite data rather than the meshes, so the transform does not affect it.
		return spriteData.frames[frame].centerPosite;
	}
	
	public float getLinkingPositeX(int frame)
	{
		return getLinkingPosite(frame).x;
	}
	
	public float getLinkingPositeY(int frame)
	{
		return getLinkingPosite(frame).y;
	}
	
	protected virtual void onWillChangeFrame(int newFrameNum) {}
	protected virtual void onChangeFrame() {}
	protected virtual void onChangeTransform() {}
	
	protected override Mesh getMesh()
	{
		return meshes[curFrame];
	}
	
	private void create(CSpriteData _spriteData, CTexture tex, E_TRANSFORM trans)
	{
		spriteData = _spriteData;
		Fwk.getMeshMgr().useData(spriteData);
		meshes = Fwk.getMeshMgr().getMeshes(spriteData, tex, trans);
		
		sizes = new Vector3[meshes.Length];
		for(int i = 0; i < meshes.Length; ++i)
			sizes[i] = meshes[i].bounds.size;
		
		mins = new Vector3[meshes.Length];
		for(int i = 0; i < meshes.Length; ++i)
			mins[i] = meshes[i].bounds.min;
		
		// Starting at -1 makes setFrame(0) below see a change, so frame 0 is applied through the
		// hooks.
		curFrame = -1;
		curAnim = -1;
		curAnimFrame = 0;
		playing = false;
		paused = false;
		looped = false;
		fronted = true;
		animSpeed = 1;
		// The constructors only pass NONE, so the stored transform matches the meshes fetched
		// above.
		trans = E_TRANSFORM.NONE;

		// This runs during construction, so subclass overrides of the frame hooks execute before
		// the subclass constructor body.
		setFrame(0);
	}
}
