/*
 * Joins a sprite with a text object it owns, picking static or dynamic text at construction; the
 * text follows the sprite's camera, graphics and position, and size and minimum cover both.
 */
using UnityEngine;

public class CLabel : CSprite
{
	public CLabel( string spriteName, string texName, CFont font, bool staticText )
		: base( spriteName, texName )
	{
		if ( staticText )
			text = new CStaticText( font );
		else
			text = new CDynamicText( font );

		// text is assigned first because onChangePosite uses it without a null check.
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

	public override Vector3 getSize()
	{
		// Each axis takes the larger far edge of sprite and shifted text, minus the minimum; e.g.
		// sprite x 0..10 and text x -2..12 shifted by 1 gives an edge of 13, and with getMinX() at
		// -1 a width of 14. z ignores textPosite.
		return new Vector3( Mathf.Max( base.getMin().x+base.getSize().x, getText().getMaxX()+textPosite.x )-getMinX(),
			Mathf.Max( base.getMin().y+base.getSize().y, getText().getMaxY()+textPosite.y )-getMinY(),
			Mathf.Max( base.getMin().z+base.getSize().z, getText().getMaxZ() )-getMinZ() );
	}

	public override Vector3 getMin()
	{
		return new Vector3( Mathf.Min( base.getMin().x, getText().getMinX()+textPosite.x ),
			Mathf.Min( base.getMin().y, getText().getMinY()+textPosite.y ),
			Mathf.Min( base.getMin().z, getText().getMinZ() ) );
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
		// The text sits at the sprite position plus textPosite, 0.01 lower on z, so the two are
		// not at the same depth.
		text.setPosite( getPositeX()+textPosite.x, getPositeY()+textPosite.y, getPositeZ()-.01f );
	}

	private Vector2 textPosite;
	private CText text;
}
