/*
 * A press button with a static text caption it owns; it passes release, draw, alpha, camera,
 * graphics and position changes on to the caption, so the two act as one.
 */
using UnityEngine;

public class CTextButton : CButton, IObject3D, IDrawable, IPreDrawable, ISprite, IButton, ITextButton, ITouched
{
	public CTextButton( string spriteName, string texName, string actSoundName, string soundName, CFont font, IActionsReceiver receiver, int actionId, int unactiveActionId, int upFrame, int downFrame, int unactiveFrame )
		: base( spriteName, texName, actSoundName, soundName, receiver, actionId, unactiveActionId, upFrame, downFrame, unactiveFrame )
	{
		text = new CStaticText( font );
		// text is created before repeatPosite(), since onChangePosite uses it without a null
		// check.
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

	public override void setAlpha( float alpha )
	{
		base.setAlpha(alpha);
		// Alpha goes to the caption as well, so fading the button also fades its text.
		text.setAlpha(alpha);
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
		// The caption is placed at the button position plus textPosite, 0.01 lower on z.
		text.setPosite( getPositeX()+textPosite.x, getPositeY()+textPosite.y, getPositeZ()-.01f );
	}

	private Vector2 textPosite;
	private CStaticText text;
}
