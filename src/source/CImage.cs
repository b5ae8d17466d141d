/*
 * Builds one mesh per image from a texture and a frame through MeshBuilder, and destroys it on
 * release. Constructors without a frame use a rectangle covering the whole texture, optionally
 * with a center position. Size and minimum come from the bounds of whatever getMesh returns, so a
 * subclass that swaps the mesh changes them too.
 */
using UnityEngine;

public class CImage : CDrawableMesh
{
  private Mesh mesh;

  public CImage(CTexture tex, CFrame frame) : base(tex)
  {
    create(getTexture(), frame);
  }

  public CImage(string texName, CFrame frame) : base(texName)
  {
    create(getTexture(), frame);
  }

  public CImage(CTexture tex, CRect source) : base(tex)
  {
    create(getTexture(), new CFrame(source));
  }

  public CImage(string texName, CRect source) : base(texName)
  {
    create(getTexture(), new CFrame(source));
  }

  public CImage(CTexture tex) : base(tex)
  {
    create(getTexture(), new CFrame(new CRect(0, 0, getTexture().width, getTexture().height)));
  }

  public CImage(string texName) : base(texName)
  {
    create(getTexture(), new CFrame(new CRect(0, 0, getTexture().width, getTexture().height)));
  }

  public CImage(CTexture tex, Vector2 centerPosite) : base(tex)
  {
    create(getTexture(), new CFrame(new CRect(0, 0, getTexture().width, getTexture().height), centerPosite));
  }

  public CImage(string texName, Vector2 centerPosite) : base(texName)
  {
    create(getTexture(), new CFrame(new CRect(0, 0, getTexture().width, getTexture().height), centerPosite));
  }

  public override void release()
  {
    base.release();
    // The mesh is destroyed after base.release has dealt with the material.
    Object.DestroyImmediate(mesh);
  }

  public override Vector3 getSize()
  {
    return getMesh().bounds.size;
  }

  public override Vector3 getMin()
  {
    return getMesh().bounds.min;
  }

  protected override Mesh getMesh()
  {
    return mesh;
  }

  private void create(CTexture tex, CFrame frame)
  {
    mesh = new Mesh();
    MeshBuilder.build(mesh, tex, frame);
  }
}
