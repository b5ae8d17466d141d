/*
 * A frame built from parallel arrays of source rectangles, offsets and transforms, plus a center;
 * the single-source constructors make one untransformed part at offset zero.
 */
using UnityEngine;

public class CFrame
{
  public CRect[] sources;
  public Vector2[] posites;
  public E_TRANSFORM[] transes;
  public Vector2 centerPosite;

  public CFrame()
  {
  }

  public CFrame(CRect source) : this(source, Vector2.zero)
  {
  }

  public CFrame(CRect source, Vector2 _centerPosite)
  {
    sources = new CRect[] { source };
    posites = new Vector2[] { Vector2.zero };
    transes = new E_TRANSFORM[] { E_TRANSFORM.NONE };
    centerPosite = _centerPosite;
  }
}
