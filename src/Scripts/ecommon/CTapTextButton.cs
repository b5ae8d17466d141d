/*
 * A tap button with a static text caption that it owns: release and draw act on the button and
 * then on the caption, and changes to camera, graphics and position are passed on to the caption.
 */
using UnityEngine;

public class CTapTextButton : CTapButton, IObject3D, IPreDrawable, ITapButton, ITapTextButton, ITouched
{
	public CTapTextButton( string spriteName, string texName, string actSoundName, CFont font, IActionsReceiver receiver,
		int actionId, int unactiveActionId, int upFrame, int unactiveFrame )
		: base( spriteName, texName, actSoundName, receiver, actionId, unactiveActionId, upFrame, unactiveFrame )
	{
		// text is created before repeatPosite(), since onChangePosite uses it without a null
		// check.
		text = new CStaticText( font );
		repeatPosite();
	}

	public CTapTextButton( string spriteName, string texName, string actSoundName, string soundName, CFont font, IActionsReceiver receiver,
		int actionId, int unactiveActionId, int upFrame, int unactiveFrame )
		: base( spriteName, texName, actSoundName, soundName, receiver, actionId, unactiveActionId, upFrame, unactiveFrame )
	{
		text = new CStaticText( font );
		repeatPosite();
	}

	public override void release()
	{
		base.release();
		text.release();
	}

	public override void draw()
	{
		base.draw();
		text.draw();
	}

	public void setTextDelta( Vector2 _posite, float width )
	{
		setTextDelta( _posite.x, _posite.y, width );
	}

	/// <summary>
	/// Sets the caption's offset from the button and its line width, then calls repeatPosite() so
	/// the text is placed again with the new offset.
	/// </summary>
	public void setTextDelta( float x, float y, float width )
	{
		textPosite.x = x;
		textPosite.y = y;
		text.setLineWidth( width );
		repeatPosite();
	}

	public CText getText()
	{
		return text;
	}

	protected override void  onChangeCamera()
	{
		base.onChangeCamera();
		// The null check covers calls that come before the constructor assigns text.
		if ( text!=null )
			text.setCamera( getCamera() );
	}

	protected override void  onChangeGraphics()
	{
		base.onChangeGraphics();
		if ( text!=null ) 
			text.setGraphics( getGraphics() );
	}

	protected override void  onChangePosite( ref Vector3 newPosite )
	{
		base.onChangePosite( ref newPosite );
		// The caption goes at the button position plus textPosite, 0.01 lower on z than the
		// button.
		text.setPosite( getPositeX()+textPosite.x, getPositeY()+textPosite.y, getPositeZ()-.01f );
	}

	private Vector2 textPosite;
	private CStaticText text;
}
