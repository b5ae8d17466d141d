/*
 * Base rendering contract for 3D objects: holds an IGraphics helper, a camera (Unity Camera,
 * CCamera or the main one), color and alpha, and draws itself.
 */
using UnityEngine;

public interface IPreDrawable : IObject3D
{
    // methods

    void setGraphics(IGraphics _graphics);
    IGraphics getGraphics();
    void setCamera(Camera _camera);
    void setCamera(CCamera _camera);
    void setMainCamera();
    Camera getCamera();
    void setAlpha(float _alpha);
    void setColor(Color _color);
    Color getColor();
    float getAlpha();
    void draw();
}
