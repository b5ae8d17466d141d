/*
 * Adds a press animation to CButton: touch begin grows the button towards MAX_SCALE, touch end
 * shrinks it back to 1. process moves the scale a little each frame until it reaches the target.
 */
using UnityEngine;

public class CScaleButton : CButton
{
	public CScaleButton( string spriteName, string texName, string actSoundName, string soundName, 
		IActionsReceiver receiver, int actionId, int unactiveActionId,
		int upFrame, int downFrame, int unactiveFrame )
		: base( spriteName, texName, actSoundName, soundName, receiver, actionId, unactiveActionId, upFrame, downFrame, unactiveFrame )
	{
	}

	public override void onTouchBegin( Vector2 posite )
	{
		base.onTouchBegin( posite );
		state = E_STATE.TO_MAX;
	}

	public override void onTouchEnd( Vector2 posite )
	{
		base.onTouchEnd( posite );
		state = E_STATE.TO_MIN;
	}

	/// <summary>
	/// Example: with Timer.delta 0.016 each step changes the scale by 0.032, so growing takes three
	/// steps, 1.032, 1.064, then 1.096 clamped to 1.07.
	/// </summary>
	public override void process()
	{
		base.process();

		if ( state==E_STATE.TO_MAX )
		{
			// Reads only the X scale, relying on setEqualScale to keep all axes equal.
			setEqualScale( getScaleX()+SCALE_SPEED*Timer.delta );
			if ( getScaleX()>=MAX_SCALE )
			{
				setEqualScale( MAX_SCALE );
				state = E_STATE.NONE;
			}
		}
		else if ( state==E_STATE.TO_MIN )
		{
			setEqualScale( getScaleX()-SCALE_SPEED*Timer.delta );
			if ( getScaleX()<=1.0f )
			{
				setEqualScale( 1.0f );
				state = E_STATE.NONE;
			}
		}
	}

	private enum E_STATE
	{
		NONE,
		TO_MAX,
		TO_MIN
	}

	private const float MAX_SCALE = 1.07f;
	private const float SCALE_SPEED = 2;

	private E_STATE state;
}
