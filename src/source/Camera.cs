/*
 * Creates an orthographic Unity camera sized to the Render area. Owned objects register with it
 * through a ComRenderRelation component. It converts between screen and world positions using an
 * IGraphics for position preparation. The constructor must run createGO before any getGO call,
 * because every other member reads the camera component from that object.
 */
using UnityEngine;

public class CCamera : CRelator
{
  private ComRenderRelation relCom;

  public CCamera()
  {
    createGO();
    getGO().AddComponent<Camera>();

    getGO().camera.orthographic = true;
    // With Nothing as the clear flag, this camera does not clear what cameras of lower depth have
    // already drawn.
    getGO().camera.clearFlags = CameraClearFlags.Nothing;
    getGO().camera.far = 10000;
    // The camera is centred on the render area and pulled back to z = -9000. With far at 10000,
    // content up to about z = 1000 stays inside the clip range.
    getGO().transform.position = new Vector3(Render.getHalfWidth(), Render.getHalfHeight(), -(getGO().camera.far * 0.9f));
    // Half the render height as orthographic size makes the view span exactly the full render
    // height.
    getGO().camera.orthographicSize = Render.getHalfHeight();
    getGO().camera.backgroundColor = Camera.main.backgroundColor;
    getGO().camera.depth = 0;
    relCom = getGO().AddComponent<ComRenderRelation>();
  }
  
  public Camera getCamera()
  {
    return getGO().camera;
  }

  public void addRelator(CRelator relator)
  {
    relCom.addRelator(relator);
  }

  public void removeRelator(CRelator relator)
  {
    relCom.removeRelator(relator);
  }

  public bool relatorIsExists(CRelator relator)
  {
    return relCom.relatorIsExists(relator);
  }

  public void setDepth(float depth)
  {
    getGO().camera.depth = depth;
  }

  public float getDepth()
  {
    return getGO().camera.depth;
  }

  public void setClearFlags(CameraClearFlags clearFlags)
  {
    getGO().camera.clearFlags = clearFlags;
  }

  /// <summary>
  /// The screen position is first passed back through the graphics' depreparePosite, then mapped to
  /// world space.
  /// </summary>
  public Vector3 fromScreenCoords(IGraphics graphics, Vector2 posite)
  {
    return Utils.fromScreenCoords(getCamera(), graphics, graphics.depreparePosite(posite));
  }

  public Vector2 toScreenCoords(IGraphics graphics, Vector3 posite)
  {
    // preparePosite is applied before projecting, and the resulting z is dropped.
    Vector3 vec = Utils.toScreenCoords(getCamera(), graphics, graphics.preparePosite(posite));
    return new Vector2(vec.x, vec.y);
  }
}
