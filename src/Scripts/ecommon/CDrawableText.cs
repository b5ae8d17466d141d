/*
 * Draws text by one of two paths, chosen by what a subclass returns: a single mesh at the object's
 * position, or several meshes, each offset from that position.
 */
using UnityEngine;

public abstract class CDrawableText : CDrawable
{
	public CDrawableText( CTexture tex )
		: base( tex )
    {}

	public CDrawableText( string texName )
		: base( texName )
	{}

	public override void draw()
	{
		if ( getMultiMesh()==null ) 
		{
			Matrix4x4 m;
			getGraphics().buildMatrix( getPosite(), getRotate(), getScale(), false, out m );
			Graphics.DrawMesh( getMesh(), m, getMaterial(), 0, getCamera() );
		}
		else
		{
			Mesh[] meshes = getMultiMesh();
			Vector2[] posites = getMultiPosite();
			// posites needs at least as many entries as meshes; entry i shifts mesh i in x and y,
			// while rotation and scale stay shared.
			for ( int i=0; i<meshes.Length; i++ )
			{
				Matrix4x4 m;
				getGraphics().buildMatrix( getPosite()+new Vector3(posites[i].x, posites[i].y, 0), getRotate(), 
					getScale(), false, out m );
				Graphics.DrawMesh( meshes[i], m, getMaterial(), 0, getCamera() );
			}
		}
	}

	protected virtual Mesh getMesh()
	{
		return null;
	}

	protected virtual Mesh[] getMultiMesh()
	{
		return null;
	}

	protected virtual Vector2[] getMultiPosite()
	{
		return null;
	}
}
