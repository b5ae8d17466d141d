/*
 * Turns a sprite into a touch button that shows one of three frames: up, down while pressed, and
 * unactive when switched off. create registers the button with the touch manager and release
 * unregisters it. In between, the touch manager drives the ITouched methods and onTouchSuccess.
 * The actived flag picks the frame and which action id goes to the receiver. The press sound plays
 * on touch begin only while active, and the other sound plays on success only while inactive.
 */
using UnityEngine;

public class CButton : CSprite, IButton, ITouched
{
	private IActionsReceiver receiver;
	private int actionId;
	private int unactiveActionId;
	/// <summary>
	/// create never sets this, so it starts false and isTouchEnabled reports false until
	/// enableTouch is called.
	/// </summary>
	private bool enabled;
	private int upFrame;
	private int downFrame;
	private int unactiveFrame;
	private bool actived;
	private string soundName;
	private string actSoundName;
	
	public CButton(string spriteName, string texName, string _actSoundName, string _soundName, IActionsReceiver _receiver, int _actionId, int _unactiveActionId, int _upFrame, int _downFrame, int _unactiveFrame) : base(spriteName, texName)
	{
		create(_actSoundName, _soundName, _receiver, _actionId, _unactiveActionId, _upFrame, _downFrame, _unactiveFrame);
	}
	
	public CButton(string spriteName, string texName, string _actSoundName, string _soundName, IActionsReceiver _receiver, int _actionId, int _upFrame, int _downFrame, int _unactiveFrame) : base(spriteName, texName)
	{
		// This overload sends -1 to the receiver for taps made while the button is inactive.
		create(_actSoundName, _soundName, _receiver, _actionId, -1, _upFrame, _downFrame, _unactiveFrame);
	}
	
	public CButton(string spriteName, string texName, IActionsReceiver _receiver, int _actionId, int _unactiveActionId, int _upFrame, int _downFrame, int _unactiveFrame) : base(spriteName, texName)
	{
		create(null, null, _receiver, _actionId, _unactiveActionId, _upFrame, _downFrame, _unactiveFrame);
	}

	// IReleasable

	public override void release()
	{
		base.release();
		
		Fwk.getTouch().unreg(this);
	}

	// IButton
	
	public void enableTouch()
	{
		enabled = true;
	}
	
	public void disableTouch()
	{
		enabled = false;
	}
	
	public bool isTouchEnabled()
	{
		// Both the button's own flag and the receiver's must be on.
		return enabled && receiver.isTouchEnabled();
	}
	
	public void enableActive()
	{
		actived = true;
		setUp();
	}
	
	public void disableActive()
	{
		actived = false;
		setUnactive();
	}
	
	public bool isActiveEnabled()
	{
		return actived;
	}
	
	public bool isTouchSelected(Vector2 touchPosite)
	{
		// Builds the hit box in screen space: the world position is converted through the sprite's
		// camera, then offset by getMinX/getMinY and sized by getSizeX/getSizeY. CRect.isCrossed
		// also gets the finger size.
		Vector2 screenCenterCoords = Utils.toScreenCoords(getCamera(), getGraphics (), getPosite());

		CRect rect = new CRect(screenCenterCoords.x + getMinX(), screenCenterCoords.y + getMinY(), getSizeX(), getSizeY());
		return rect.isCrossed(touchPosite, Platform.getFingerSize());
	}
	
	public Vector2 getTouchCenter()
	{
		return getPosite2() + getCenter2();
	}

	// ITouched
	
    public virtual void onTouchBegin(Vector2 posite)
    {
		if(actived)
		{
			setDown();
			
			if(Utils.isValidStr(actSoundName))
				Fwk.getSndMgr().playSound(actSoundName);
		}
	}
	
    public virtual void onTouchEnd(Vector2 posite)
    {
		if(actived)
			setUp();
    }
    
    public virtual void onTouchMove(Vector2 posite)
    {
    }

	// for buttons in lists
	public void setUpFrame(int frame)
	{
		upFrame = frame;
		// The visible frame is refreshed only when active; an unactive button keeps its unactive
		// frame until enableActive.
		if(actived)
			setUp();
	}
	
	public void setDownFrame(int frame)
	{
		// Unlike setUpFrame this never redraws; the value is used on the next press or
		// disableActive.
		downFrame = frame;
	}
	
	public void setUnactiveFrame(int frame)
	{
		unactiveFrame = frame;
	}
	
	public void onTouchSuccess()
	{
		// Inactive taps still reach the receiver, with unactiveActionId and the plain sound;
		// active taps send actionId with no sound here, since their sound already played on touch
		// begin.
		if(!actived)
		{
			if(Utils.isValidStr(soundName))
				Fwk.getSndMgr().playSound(soundName);

			receiver.onAction(unactiveActionId);
		}
		else
		{
			receiver.onAction(actionId);
		}
	}
	
	public IActionsReceiver getReceiver()
	{
		return receiver;
	}
	
	public void setReceiver(IActionsReceiver _receiver)
	{
		receiver = _receiver;
	}

	// protected
	
	protected void setUp()
	{
		setFrame(upFrame);
	}
	
	protected void setDown()
	{
		setFrame(downFrame);
	}
	
	protected void setUnactive()
	{
		setFrame(unactiveFrame);
	}
	
	protected bool isActived()
	{
		return actived;
	}
	
	public void create(string _actSoundName, string _soundName, IActionsReceiver _receiver, int _actionId, int _unactiveActionId, int _upFrame, int _downFrame, int _unactiveFrame)
	{
		actionId = _actionId;
		receiver = _receiver;
		upFrame = _upFrame;
		downFrame = _downFrame;
		unactiveFrame = _unactiveFrame;
		
		soundName = _soundName;
		actSoundName = _actSoundName;
		unactiveActionId = _unactiveActionId;
		
		// The up frame is shown before actived is set, so a new button starts active and already
		// looks it.
		setFrame(upFrame);
		Fwk.getTouch().reg(this);
		
		actived = true;
	}
}
