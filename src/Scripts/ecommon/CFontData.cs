// .fnt (little-endian, as BinaryReader reads it): int32 count, int32 height (line height); then count glyphs, each:
// uint16 char code, int32 width, height, deltaX, deltaY (glyph's left and top offsets from the pen position at the
// line's top, y down), realWidth (advance), then width*height alpha bytes, rows from the top.
using System.IO;
using System.Collections.Generic;

public class CFontData
{
	public CFontData( Stream stream )
	{
		BinaryReader reader = new BinaryReader( stream );
		int count = reader.ReadInt32();
		height = reader.ReadInt32();
		chars = new Dictionary<char,CCharData>();
		for ( int i=0; i<count; i++ )
		{
			char code = (char)reader.ReadUInt16();
			chars[code] = new CCharData( reader );
		}
	}

	public int getCount()	{ return chars.Count; }
	public int getHeight()	{ return height; }

	public int calcMaxWidth()
	{
		int max = 0;
		foreach ( CCharData c in chars.Values )
			if ( c.getWidth()>max )
				max = c.getWidth();
		return max;
	}

	public int calcMaxHeight()
	{
		int max = 0;
		foreach ( CCharData c in chars.Values )
			if ( c.getHeight()>max )
				max = c.getHeight();
		return max;
	}

	public CCharData findChar( char c )
	{
		CCharData result;
		chars.TryGetValue( c, out result );
		return result;
	}

	private int height;
	private Dictionary<char,CCharData> chars;
}
