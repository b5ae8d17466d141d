/*
 * Holds one glyph's place in a font texture and its spacing values, and builds a mesh for that
 * glyph alone from its texture rectangle, so it can be drawn on its own.
 */
using UnityEngine;

public class CChar : CObject
{
	public float texStartX;
	public float texStartY;
	public float texWidth;
	public float texHeight;
	public float realWidth;
	public float deltaX;
	public float deltaY;

	public CChar( CFont font, float _texStartX, float _texStartY, float _texWidth, float _texHeight, float _deltaX, float _deltaY, float _realWidth )
	{
		texStartX = _texStartX;
		texStartY = _texStartY;
		texWidth  = _texWidth;
		texHeight = _texHeight;
		deltaX = _deltaX;
		deltaY = _deltaY;
		realWidth = _realWidth;

		// A frame with a single source rectangle, so the mesh covers only this glyph's area of the
		// font texture.
		CFrame frame = new CFrame( new CRect(texStartX,texStartY,texWidth,texHeight) );
		mesh = new Mesh();
		MeshBuilder.build( mesh, font.getTexture(), frame );
	}

	public override void release()
	{
		base.release();
		// This object created the mesh in its constructor, so it destroys it here.
		Object.DestroyImmediate( mesh );
	}

	public float getTexStartX()	{ return texStartX; }
	public float getTexStartY()	{ return texStartY; }
	public float getTexWidth()	{ return texWidth; }
	public float getTexHeight()	{ return texHeight; }
	public float getRealWidth()	{ return realWidth; }
	public float getDeltaX()	{ return deltaX; }
	public float getDeltaY()	{ return deltaY; }
	public Mesh  getMesh()		{ return mesh; }

	private Mesh mesh;
}
