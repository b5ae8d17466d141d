/*
 * Reads one glyph's metrics and alpha bitmap from a binary reader and paints the glyph into a
 * texture as white pixels carrying that alpha.
 */
using UnityEngine;
using System.IO;

public class CCharData
{
	public CCharData( BinaryReader reader )
	{
		width = reader.ReadInt32();
		height = reader.ReadInt32();
		deltaX = reader.ReadInt32();
		deltaY = reader.ReadInt32();
		realWidth = reader.ReadInt32();
		alphas = reader.ReadBytes( width*height );
	}

	public int getWidth()		{ return width; }
	public int getHeight()		{ return height; }
	public int getDeltaX()		{ return deltaX; }
	public int getDeltaY()		{ return deltaY; }
	public int getRealWidth()	{ return realWidth; }

	public void drawToTexture( Texture2D tex, int x, int y )
	{
		// Alpha rows run from the top while texture y runs upward, so row j lands at
		// tex.height-1-y-j, with x and y marking the glyph's top-left corner.
		for ( int j=0; j<height; j++ )
			for ( int i=0; i<width; i++ )
				tex.SetPixel( x+i, tex.height-1-y-j, new Color( 1.0f, 1.0f, 1.0f, alphas[j*width+i]/255.0f ) );
	}

	private int width;
	private int height;
	private int deltaX;
	private int deltaY;
	private int realWidth;
	private byte[] alphas;
}
