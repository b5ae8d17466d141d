/*
 * Builds one mesh for a whole string: character placements from locateChars become the source
 * rectangles and offsets of a single frame, and the mesh bounds are kept as the text's size and
 * minimum.
 */
using UnityEngine;
using System.Collections.Generic;

public class CStaticText : CText
{
	public CStaticText( CFont font )
		: base( font )
	{
	}

	public override void release()
	{
		base.release();
		if ( mesh!=null )
			Object.DestroyImmediate( mesh );
	}

	public override void setTextEx( string text, E_HALIGN horAlign, E_VALIGN verAlign, float maxWidth )
	{
		// The mesh is kept across calls and cleared, not created again.
		if ( mesh==null )
			mesh = new Mesh();
		else
			mesh.Clear();
		size = Vector3.zero;
		min = Vector3.zero;

		LinkedList<SCharLocate> chars = locateChars( text, horAlign, verAlign, maxWidth );

		// If there are no placements, the mesh stays cleared and size and min stay zero.
		if ( chars!=null && chars.Count>0 )
		{
			CFrame frame = new CFrame();
			frame.sources  = new CRect[chars.Count];
			frame.posites = new Vector2[chars.Count];
			// transes is allocated but never filled, so each entry keeps its default value.
			frame.transes   = new E_TRANSFORM[chars.Count];
			int i = 0;
			LinkedListNode<SCharLocate> lc = chars.First;
			while ( lc!=null )
			{
				frame.sources[i]  = new CRect(
					lc.Value.ch.getTexStartX(), lc.Value.ch.getTexStartY(),
					lc.Value.ch.getTexWidth(), lc.Value.ch.getTexHeight() );
				frame.posites[i] = lc.Value.posite;
				lc = lc.Next;
				++i;
			}
			MeshBuilder.build( mesh, getTexture(), frame );
			// Size and min come from the built mesh's bounds, which are in its local space.
			size = mesh.bounds.size;
			min = mesh.bounds.min;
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
		return mesh;
	}

	private Mesh mesh;
	private Vector3 min;
	private Vector3 size;
}
