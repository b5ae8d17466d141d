/*
 * A sprite button that registers itself with the touch system when constructed and unregisters
 * itself on release. It fires its receiver's action as soon as a touch begins. Which action id and
 * sound are used depends on whether the button is active, and the shown frame follows that active
 * state.
 */
using UnityEngine;

public class CTapButton : CSprite, IObject3D, IPreDrawable, ITapButton, ITouched
{
	public CTapButton( string spriteName, string texName, string _actSoundName, IActionsReceiver _receiver,
		int _actionId, int _unactiveActionId, int _upFrame, int _unactiveFrame )
		: base( spriteName, texName )
	{
		actionId = _actionId;
		receiver = _receiver;
		unactiveActionId = _unactiveActionId;
		upFrame = _upFrame;
		unactiveFrame = _unactiveFrame;
		actSoundName = _actSoundName;
		actived = true;

		// The enabled field is left at its default false, so touches are ignored until enableTouch
		// is called.
		setFrame( upFrame );

		Fwk.getTouch().reg( this );
	}

	/// <summary>
	/// This overload also takes a sound for taps on an inactive button; the other leaves soundName
	/// null, so those taps are silent.
	/// </summary>
	public CTapButton( string spriteName, string texName, string _actSoundName, string _soundName, IActionsReceiver _receiver,
		int _actionId, int _unactiveActionId, int _upFrame, int _unactiveFrame )
		: base( spriteName, texName )
	{
		actionId = _actionId;
		receiver = _receiver;
		upFrame = _upFrame;
		unactiveFrame = _unactiveFrame;
		soundName = _soundName;
		actSoundName = _actSoundName;
		actived = true;
		unactiveActionId = _unactiveActionId;

		setFrame( upFrame );

		Fwk.getTouch().reg( this );
	}

	public override void release()
	{
		base.release();
		Fwk.getTouch().unreg( this );
	}

	public void enableTouch()
	{
		enabled = true;
	}

	public void disableTouch()
	{
		enabled = false;
	}

	/// <summary>
	/// Both this button and its receiver must allow touches.
	/// </summary>
	public bool isTouchEnabled()
	{
		return enabled && receiver.isTouchEnabled();
	}

	public Vector2 getTouchCenter()
	{
		return getPosite2()+getCenter2();
	}

	public void enableActive()
	{
		actived = true;
		setFrame( upFrame );
	}

	public void disableActive()
	{
		actived = false;
		setFrame( unactiveFrame );
	}

	public bool isActiveEnabled()
	{
		return actived;
	}

	public bool isTouchSelected( Vector2 touchPosite )
	{
		// Hit testing uses screen coordinates: the sprite position is converted, then offset by
		// the sprite's min corner, and the platform finger size is passed to isCrossed.
		Vector2 spritePosite = Utils.toScreenCoords( getCamera(), getGraphics(), getPosite() );
		CRect buttonRect = new CRect( getMinX()+spritePosite.x, getMinY()+spritePosite.y, getSizeX(), getSizeY() );
		return buttonRect.isCrossed( touchPosite, Platform.getFingerSize() );
	}

	/// <summary>
	/// The action fires on touch begin, so touch end, move and success are left empty.
	/// </summary>
	public void onTouchBegin( Vector2 posite )
	{
		if ( actived )
		{
			if ( Utils.isValidStr(actSoundName) )
				Fwk.getSndMgr().playSound( actSoundName );
			receiver.onAction( actionId );
		}
		else 
		{
			if ( Utils.isValidStr(soundName) )
				Fwk.getSndMgr().playSound( soundName );
			receiver.onAction( unactiveActionId );
		}
	}

	public void onTouchEnd( Vector2 posite )
	{}

	public void onTouchMove( Vector2 posite )
	{}

	public void onTouchSuccess()
	{}

	/// <summary>
	/// The frame is refreshed for the current active state, so changing the up frame of an inactive
	/// button leaves it showing the inactive frame.
	/// </summary>
	public void setUpFrame( int frame )
	{
		upFrame = frame;
		if ( actived )
			setFrame( upFrame );
		else 
			setFrame( unactiveFrame );
	}

	public void setUnactiveFrame( int frame )
	{
		unactiveFrame = frame;
		if ( actived )
			setFrame( upFrame );
		else 
			setFrame( unactiveFrame );
	}

	protected IActionsReceiver getReceiver()
	{
		return receiver;
	}

	private IActionsReceiver receiver;
	private int actionId;
	private int unactiveActionId;
	private bool enabled;
	private int  upFrame;
	private int  unactiveFrame;
	private bool actived;
	private string soundName;
	private string actSoundName;
}
