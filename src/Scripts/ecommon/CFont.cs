/*
 * Packs the glyphs a text needs into one shared atlas texture laid out as a grid of equal cells.
 * useChars reference-counts each character and draws glyphs that are not yet cached into a free
 * cell. unuseChars only lowers the counts. A cell whose count has dropped to zero or below is
 * reclaimed lazily by findFreeCell, and only once no empty cell is left. getChar works only for
 * characters already brought in by useChars.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CFont : CObject
{
	public CFont( CFontData _fontData )
	{
		fontData = _fontData;
		// The extra 2 pixels give each cell a one-pixel border on every side, matching the +1
		// start offset used when a CChar is placed.
		regionWidth = fontData.calcMaxWidth()+2;
		regionHeight = fontData.calcMaxHeight()+2;
		tex = new CTexture();
		// With 64 or more glyphs the atlas is sized for an 8x8 grid; otherwise a near-square grid
		// is used, e.g. 10 glyphs gives i=j=3, 9<10 raises i to 4, then 12>=10 leaves j at 3.
		if ( fontData.getCount()>=64 )
		{
			tex.width = Utils.calcMultiply2( regionWidth*8 );
			tex.height = Utils.calcMultiply2( regionHeight*8 );
		}
		else
		{
			int i = (int)Mathf.Pow((float)fontData.getCount(), 0.5f);
			int j = i;
			if ( i*j<fontData.getCount() )
				++i;
			if ( i*j<fontData.getCount() )
				++j;
			tex.width = Utils.calcMultiply2( regionWidth*i );
			tex.height = Utils.calcMultiply2( regionHeight*j );
		}
		tex.orignTex = new Texture2D( tex.width, tex.height, TextureFormat.ARGB32, false );
		Fwk.getStats().addVideoMem( (Texture2D)tex.orignTex );
		// The whole new texture is cleared to transparent, because the contents of a new Texture2D
		// are not defined.
		for ( int x=0; x<tex.width; x++ )
		{
			for ( int y=0; y<tex.height; y++ )
			{
				((Texture2D)tex.orignTex).SetPixel( x, y, new Color(0.0f,0.0f,0.0f,0.0f) );
			}
		}
		tex.getOrign2D().filterMode = FilterMode.Bilinear;
		tex.getOrign2D().anisoLevel = 0;
		tex.getOrign2D().wrapMode = TextureWrapMode.Clamp;
		tex.getOrign2D().anisoLevel = 0;
		// The cell grid comes from the texture size, which can hold more cells than the i by j
		// requested above.
		int maxi = tex.width/regionWidth;
		int maxj = tex.height/regionHeight;
		cells = new CCache[maxi][];
		for ( int i=0; i<cells.Length; i++ )
		{
			cells[i] = new CCache[maxj];
			for ( int j=0; j<cells[i].Length; j++ )
			{
				cells[i][j] = null;
			}
		}
		caches = new Dictionary<char,CCache>();
	}

	public override void release()
	{
		base.release();
		foreach ( CCache c in caches.Values )
		{
			c.ch.release();
		}
		Fwk.getStats().freeVideoMem( (Texture2D)tex.orignTex );
		UnityEngine.Object.DestroyImmediate( tex.orignTex );
	}

	/// <summary>
	/// Calls must be matched by unuseChars with the same text, or the counts never fall to zero and
	/// the cells are never reused; newline characters are skipped in both.
	/// </summary>
	public void useChars( string text )
	{
		bool saveChanges = false;
		for ( int i=0; i<text.Length; i++ )
			if ( text[i]!='\n' )
			{
				if ( caches.ContainsKey(text[i]) )
				{
					caches[text[i]].uses ++;
				}
				else
				{
					int cellI;
					int cellJ;
					findFreeCell( out cellI, out cellJ );
					if ( cellI>=0 && cellJ>=0 )
					{
						CCharData charData = this.fontData.findChar( text[i] );
						if ( charData==null )
							error( "char data for '"+text[i]+"' not found" );
						CCache cache = new CCache();
						cache.ch = new CChar( this, cellI*regionWidth+1, cellJ*regionHeight+1, 
							charData.getWidth(), charData.getHeight(), charData.getDeltaX(), -charData.getDeltaY()-charData.getHeight(),
							charData.getRealWidth() );
						for ( int x=0; x<regionWidth; x++ )
						for ( int y=0; y<regionHeight; y++ )
						{
							// Clears the full cell, border included, before drawing, so no pixels
							// from an evicted glyph remain; y is flipped because Texture2D rows
							// count from the bottom.
							tex.getOrign2D().SetPixel( cellI*regionWidth+x, tex.height-1-cellJ*regionHeight-y, new Color(0,0,0,0) );
						}
						charData.drawToTexture( tex.getOrign2D(), (int)cache.ch.getTexStartX(), (int)cache.ch.getTexStartY() );
						saveChanges = true;
						cache.uses = 1;
						cache.i = cellI;
						cache.j = cellJ;
						cells[cellI][cellJ] = cache;
						caches.Add( text[i], cache );
					}
					else
						error( "free cell for '"+text[i]+"' not found" );
				}
			}
		// The texture is uploaded once per call, and only if a glyph was drawn.
		if ( saveChanges )
			tex.getOrign2D().Apply();
	}

	public void unuseChars( string text )
	{
		for ( int i=0; i<text.Length; i++ )
			if ( text[i]!='\n' )
				caches[text[i]].uses--;
	}

	public CChar getChar( char c )
	{
		if ( caches.ContainsKey(c) )
			return caches[c].ch;
		else
			error( "char '"+c+"' not found" );
		return null;
	}

	public CTexture getTexture()
	{
		return tex;
	}

	public float getHeight()
	{
		return (float)fontData.getHeight();
	}

	public override void onConsoleHelp( LinkedList<string> helps )
	{
		addHelp( helps, "chars", "info about chars" );
		addHelp( helps, "fonts", "info about fonts" );
	}

	public override bool onConsole( CCommand cmd )
	{
		bool res = base.onConsole(cmd);
		if ( cmd.isEqual("chars") )
		{
			if ( caches.Count>0 )
			{
				message( "Chars:" );
				foreach ( KeyValuePair<char,CCache> c in caches )
				{
					message( " '"+c.Key+"', uses: "+c.Value.uses );
				}
			}
			else
				message( "No chars" );
			return true;
		}
		if ( cmd.isEqual("fonts") )
		{
			message( "texture size: "+tex.width+"x"+tex.height );
			// Assumes every column has the same length, which the constructor guarantees.
			message( "max chars: "+(cells.Length*cells[0].Length) );
			return true;
		}
		return res;
	}

	/// <summary>
	/// Scans for an empty cell column by column; failing that, evicts the first cached glyph with
	/// no uses left; -1,-1 means none was found.
	/// </summary>
	private void findFreeCell( out int cellI, out int cellJ )
	{
		cellI = -1;
		cellJ = -1;

		for ( int i=0; i<cells.Length; i++ )
		{
			for ( int j=0; j<cells[i].Length; j++ )
			{
				if ( cells[i][j]==null )
				{
					cellI = i;
					cellJ = j;
					return;
				}
			}
		}

		foreach ( KeyValuePair<char,CCache> c in caches )
		{
			if ( c.Value.uses<=0 )
			{
				cellI = c.Value.i;
				cellJ = c.Value.j;
				cells[c.Value.i][c.Value.j] = null;
				c.Value.ch.release();
				// Removing during the foreach is followed by an immediate return, so the
				// enumerator is never advanced after the change.
				caches.Remove( c.Key );
				return;
			}
		}
	}

	/// <summary>
	/// One cached glyph: its CChar, how many live texts use it, and its grid cell i,j.
	/// </summary>
	private class CCache
	{
		public CChar ch;
		public long uses;
		public int i;
		public int j;
	}

	private CFontData fontData;
	private CTexture tex;
	private Dictionary<char,CCache> caches;
	private CCache[][] cells;
	private int regionWidth;
	private int regionHeight;
}
