/*
 * Builds a resizable frame from tiles of one sprite atlas and makes every tile move, fade, draw
 * and release along with the container. A subclass calls createBack, which fills parts with
 * corner, border and fill tiles and stores each tile's offset and the overall size. The overrides
 * pass each base-class change on to every tile: a tile is placed at the new position plus its
 * offset, and alpha, camera, draw and release are passed on unchanged. parts is only assigned in
 * createBack, so these overrides expect it to have run first.
 */
using UnityEngine;

public class CBack : CPreDrawable 
{
	/// <summary>
	/// One tile and its offset from the container's position.
	/// </summary>
	protected class CPart
	{
		public ISprite sprite;
		public Vector2 delta;
	}
	
	private enum E_STATE
	{
		NONE,
		SHOW,
		HIDE
	}
	
	private const float ALPHA_SPEED = 2.0f;
	
	private E_STATE state;
	
	private CPart[] parts;
	
	private Vector2 textDelta;
	
	private Vector3 size;
	
	public CBack() : base()
	{
	}
	
	public override void release()
	{
		base.release();
		for (int _i = 0; _i < parts.Length; ++_i)
		{
			parts[_i].sprite.release();
		}
	}
	
	public override void draw()
	{
		base.draw();
		for (int _i = 0; _i < parts.Length; ++_i)
		{
			parts[_i].sprite.draw();
		}
	}
	
	public override Vector3 getSize()
	{
		return size;
	}

	/// <summary>
	/// The left bound is half the width because createBack centres tiles horizontally, while y
	/// offsets stay unshifted, so the bottom bound is 0.
	/// </summary>
	public override Vector3 getMin()
	{
		return new Vector3(-size.x / 2, 0, 0);
	}

	public override void setAlpha(float alpha)
	{
		base.setAlpha(alpha);
		for (int _i = 0; _i < parts.Length; ++_i)
		{
			parts[_i].sprite.setAlpha(alpha);
		}
	}
	
	protected override void onChangeCamera()
	{
		base.onChangeCamera();
		for (int _i = 0; _i < parts.Length; ++_i)
		{
			parts[_i].sprite.setCamera(getCamera());
		}
	}

	protected override void onChangePosite(ref Vector3 newPosite)
	{
		base.onChangePosite(ref newPosite);
		for (int _i = 0; _i < parts.Length; ++_i)
		{
			// Each tile sits 0.01 further along z than the container's own position.
			parts[_i].sprite.setPosite(newPosite.x + parts[_i].delta.x, newPosite.y + parts[_i].delta.y, newPosite.z + 0.01f);
		}
	}
	
	/// <summary>
	/// Rounds the requested inner size up to whole body tiles, then fills parts in a fixed index
	/// order: four corners, the row at the upper offset, the row at the lower offset, the left
	/// column, the right column, then the fill grid.
	/// </summary>
	protected void createBack(float width, float height)
	{
		int _index;
		int _frame = 3;
		
		CSprite _edge = new CSprite("@x@/tutorial.bin", "@x@/tutorial.png");
		_edge.setFrame(2);
		CSprite _body = new CSprite("@x@/tutorial.bin", "@x@/tutorial.png");
		_body.setFrame(4);
		// Widening by one edge before counting makes the tile run cover width minus one edge.
		width += _edge.getSizeX();
		
		// With edges 10 wide, body tiles 20 wide and width 50, width becomes 60 and the count is
		// (60 - 20) / 20 = 2, so no rounding is needed; width 55 gives 2.25, which is rounded up
		// to 3.
		float _rightBodyCount = (width - _edge.getSizeX() * 2) / _body.getSizeX();
		int _rightBodyCountInt = (int)_rightBodyCount;
		if (_rightBodyCount % 1 != 0)
		{
			++_rightBodyCountInt;
		}
		float _downBodyCount = (height - _edge.getSizeY() * 2) / _body.getSizeY();
		int _downBodyCountInt = (int)_downBodyCount;
		if (_downBodyCount % 1 != 0)
		{
			++_downBodyCountInt;
		}
		// A request no larger than the two edges still yields one tile each way.
		if (_rightBodyCountInt <= 0)
		{
			_rightBodyCountInt = 1;
		}
		if (_downBodyCountInt <= 0)
		{
			_downBodyCountInt = 1;
		}
		// For 2 tiles each way this gives 4 corners + 4 row tiles + 4 column tiles + 4 fill tiles
		// = 16 parts.
		parts = new CPart[4 + _rightBodyCountInt * 2 + _downBodyCountInt * 2 + _rightBodyCountInt * _downBodyCountInt];
		for (int _i = 0; _i < parts.Length; ++_i)
		{
			parts[_i] = new CPart();
		}
		// The sprites created above for measuring become the first corner and the first fill tile.
		parts[0].sprite = _edge;
		parts[0].delta = new Vector2(_edge.getSizeX(), _edge.getSizeY() + _body.getSizeY() * _downBodyCountInt);
		parts[1].sprite = new CSprite("@x@/tutorial.bin", "@x@/tutorial.png");
		parts[1].sprite.setFrame(_edge.getCurFrame());
		parts[1].sprite.setTransform(E_TRANSFORM.MIRROR);
		parts[1].delta = new Vector2(_edge.getSizeX() + _body.getSizeX() * _rightBodyCountInt, _edge.getSizeY() + _body.getSizeY() * _downBodyCountInt);
		parts[2].sprite = new CSprite("@x@/tutorial.bin", "@x@/tutorial.png");
		parts[2].sprite.setFrame(_edge.getCurFrame());
		parts[2].sprite.setTransform(E_TRANSFORM.MIRROR_ROT180);
		parts[2].delta = new Vector2(_edge.getSizeX(), _edge.getSizeY());
		parts[3].sprite = new CSprite("@x@/tutorial.bin", "@x@/tutorial.png");
		parts[3].sprite.setFrame(_edge.getCurFrame());
		parts[3].sprite.setTransform(E_TRANSFORM.ROT180);
		parts[3].delta = new Vector2(_edge.getSizeX() + _body.getSizeX() * _rightBodyCountInt, _edge.getSizeY());
		for (int _i = 0; _i < _rightBodyCountInt; ++_i)
		{
			_index = _i + 4;
			parts[_index].sprite = new CSprite("@x@/tutorial.bin", "@x@/tutorial.png");
			parts[_index].sprite.setFrame(_frame);
			parts[_index].delta = new Vector2(_edge.getSizeX() + _body.getSizeX() * (_i + 1), _edge.getSizeY() + _body.getSizeY() * _downBodyCountInt);			
		}
		for (int _i = 0; _i < _rightBodyCountInt; ++_i)
		{
			_index = 4 + _rightBodyCountInt + _i;
			parts[_index].sprite = new CSprite("@x@/tutorial.bin", "@x@/tutorial.png");
			parts[_index].sprite.setFrame(_frame);
			parts[_index].sprite.setTransform(E_TRANSFORM.ROT180);
			parts[_index].delta = new Vector2(_edge.getSizeX() + _body.getSizeX() * _i, _edge.getSizeY());	
		}
		for (int _i = 0; _i < _downBodyCountInt; ++_i)
		{
			_index = 4 + _rightBodyCountInt * 2 + _i;
			parts[_index].sprite = new CSprite("@x@/tutorial.bin", "@x@/tutorial.png");
			parts[_index].sprite.setFrame(_frame);
			parts[_index].sprite.setTransform(E_TRANSFORM.ROT270);
			parts[_index].delta = new Vector2(_edge.getSizeX() + 1, _edge.getSizeY() + _body.getSizeY() * (_i + 1) - 1);	
		}
		for (int _i = 0; _i < _downBodyCountInt; ++_i)
		{
			_index = 4 + _rightBodyCountInt * 2 + _downBodyCountInt + _i;
			parts[_index].sprite = new CSprite("@x@/tutorial.bin", "@x@/tutorial.png");
			parts[_index].sprite.setFrame(_frame);
			parts[_index].sprite.setTransform(E_TRANSFORM.ROT90);
			parts[_index].delta = new Vector2(_edge.getSizeX() + _body.getSizeX() * _rightBodyCountInt - 1, _edge.getSizeY() + _body.getSizeY() * _i + 1);		
		}
		for (int _i = 0; _i < _rightBodyCountInt; ++_i)
		{
			for (int _j = 0; _j < _downBodyCountInt; ++_j)
			{
				// Fill tiles are stored column by column, with down tiles in each column.
				_index = 4 + _rightBodyCountInt * 2 + _downBodyCountInt * 2 + _i * _downBodyCountInt + _j;
				if (_i == 0 && _j == 0)
				{
					parts[_index].sprite = _body;
				}
				else
				{
					parts[_index].sprite = new CSprite("@x@/tutorial.bin", "@x@/tutorial.png");
					parts[_index].sprite.setFrame(_body.getCurFrame());
				}
				parts[_index].delta = new Vector2(_edge.getSizeX() + _body.getSizeX() * (_i + 1), _edge.getSizeY() + _body.getSizeY() * _j);	
			}
		}
		
		// In the example the width is 2 * 20 + 2 * 10 = 60.
		size.x = _rightBodyCountInt * _body.getSizeX() + _edge.getSizeX() * 2;
		size.y = _downBodyCountInt * _body.getSizeY() + _edge.getSizeY() * 2;
		size.z = 0;

		// Centring only x matches getMin's left bound.
		for (int _i = 0; _i < parts.Length; ++_i)
		{
			parts[_i].delta.x -= size.x / 2;
		}
	}
}
