/*
 * Holds the color, camera and graphics object that drawables use. A new instance starts opaque
 * white, with the framework's graphics and the main camera. The graphics and camera setters call
 * hooks so subclasses can react, and repeatCamera reruns the camera hook without any change. draw
 * does nothing here.
 */
using UnityEngine;

public abstract class CPreDrawable : CObject3D, IObject3D, IPreDrawable
{
  private Color color;
  private Camera camera;
  private IGraphics graphics;

  public CPreDrawable()
  {
    color = new Color(1F, 1F, 1F, 1F);
    graphics = Fwk.getGraphics();
    camera = MainCamera.getCamera();
  }

  public void setGraphics(IGraphics _graphics)
  {
    graphics = _graphics;
    onChangeGraphics();
  }

  public IGraphics getGraphics()
  {
    return graphics;
  }

  public void setCamera(Camera _camera)
  {
    // The field is set before the hook runs, so an override sees the new camera through getCamera.
    camera = _camera;
    onChangeCamera();
  }

  public void setCamera(CCamera _camera)
  {
    setCamera(_camera.getCamera());
  }

  public void setMainCamera()
  {
    setCamera(MainCamera.getCamera());
  }

  public Camera getCamera()
  {
    return camera;
  }

  public virtual void setAlpha(float _alpha)
  {
    // Only alpha changes, and the other color channels are kept.
    color.a = _alpha;
  }

  public virtual void setColor(Color _color)
  {
    color = _color;
  }

  public void setColor(float r, float g, float b, float a)
  {
    setColor(new Color(r, g, b, a));
  }

  public Color getColor()
  {
    return color;
  }
  
  public float getAlpha()
  {
    return color.a;
  }

  public virtual void draw()
  {
  }

  protected virtual void onChangeGraphics()
  {
  }

  protected virtual void onChangeCamera()
  {
  }

  protected void repeatCamera()
  {
    onChangeCamera();
  }
}
