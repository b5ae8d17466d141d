/*
 * Draws a subclass-supplied mesh through Unity with a cached transform matrix. Changes to
 * position, rotation, scale or graphics only set locateChanged. The matrix is then rebuilt at the
 * next draw or drawNow, so several changes made before one draw cost a single rebuild.
 */
using UnityEngine;

public abstract class CDrawableMesh : CDrawable
{
  private bool locateChanged;
  private Matrix4x4 locateMatrix;

  public CDrawableMesh(CTexture tex) : base(tex)
  {
    locateChanged = true;
  }

  public CDrawableMesh(string texName) : base(texName)
  {
    locateChanged = true;
  }

  protected abstract Mesh getMesh();

  public override void draw()
  {
    if (locateChanged) {
      locateChanged = false;
      // The texture's filtering flag goes into buildMatrix along with position, rotation and
      // scale.
      getGraphics().buildMatrix(getPosite(), getRotate(), getScale(), getTexture().isFiltering(), out locateMatrix);
    }
    // The mesh is queued for the stored camera on layer 0 rather than rendered immediately.
    Graphics.DrawMesh(getMesh(), locateMatrix, getMaterial(), 0, getCamera());
  }

  public void drawNow()
  {
    if (locateChanged) {
      locateChanged = false;
      getGraphics().buildMatrix(getPosite(), getRotate(), getScale(), getTexture().isFiltering(), out locateMatrix);
    }
    // Pass 0 must be set first, because DrawMeshNow renders at once with whatever pass is active.
    getMaterial().SetPass(0);
    Graphics.DrawMeshNow(getMesh(), locateMatrix);
  }

  protected override void onChangePosite(ref Vector3 newPosite)
  {
    base.onChangePosite(ref newPosite);
    locateChanged = true;
  }

  protected override void onChangeScale(ref Vector3 newScale)
  {
    base.onChangeScale(ref newScale);
    locateChanged = true;
  }

  protected override void onChangeRotate(ref Quaternion newRotate)
  {
    base.onChangeRotate(ref newRotate);
    locateChanged = true;
  }

  protected override void onChangeGraphics()
  {
    locateChanged = true;
  }
}
