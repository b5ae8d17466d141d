/*
 * Lays out a string as one mesh per character, each paired with its 2D offset. It caches the
 * combined bounding box, so size and origin queries return stored values instead of measuring
 * again.
 */
using UnityEngine;
using System.Collections.Generic;

public class CDynamicText : CText
{
	public CDynamicText( CFont font )
		: base( font )
	{
		meshes = null;
	}

	public override void setTextEx( string text, E_HALIGN horAlign, E_VALIGN verAlign, float maxWidth )
	{
		// Zeroed first, so empty or failed layouts report a zero-size box at the origin.
		size = Vector3.zero;
		min = Vector3.zero;

		LinkedList<SCharLocate> chars = locateChars( text, horAlign, verAlign, maxWidth );

		if ( chars!=null && chars.Count>0 )
		{
			// Meshes and offsets share indices, so entry k of one always belongs with entry k of
			// the other.
			meshes  = new Mesh[chars.Count];
			posites = new Vector2[chars.Count];
			int i = 0;
			LinkedListNode<SCharLocate> lc = chars.First;
			while ( lc!=null )
			{
				meshes[i]		= lc.Value.ch.getMesh();
				posites[i]		= lc.Value.posite;
				lc = lc.Next;
				++i;
			}
			// Seeds the box from the first glyph, then widens it over all glyphs; e.g. x spans
			// 0..5 at offset 0 and 0..4 at offset 6 give min.x 0, max.x 10, size.x 10.
			min = meshes[0].bounds.min + (Vector3)posites[0];
			Vector3 max = meshes[0].bounds.max + (Vector3)posites[0];
			for ( int j=0; j<meshes.Length; j++ )
			{
				min = Vector3.Min( min, meshes[j].bounds.min + (Vector3)posites[j] );
				max = Vector3.Max( max, meshes[j].bounds.max + (Vector3)posites[j] );
			}
			size = max - min;
		}
		else
		{
			meshes = null;
		}
	}

	public override Vector3 getSize()
	{
		return size;
	}

	public override Vector3 getMin()
	{
		return min;
	}

	protected override Mesh getMesh()
	{
		return null;
	}

	protected override Mesh[] getMultiMesh()
	{
		return meshes;
	}

	protected override Vector2[] getMultiPosite()
	{
		return posites;
	}

	private Mesh  [] meshes;
	private Vector2[] posites;
	private Vector3 min;
	private Vector3 size;
}
