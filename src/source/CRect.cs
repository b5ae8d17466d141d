/*
 * Axis-aligned rectangle given by x, y, width and height, with point and circle hit tests that
 * include the edges.
 */
using UnityEngine;

public struct CRect
{
  public float x;
  public float y;
  public float width;
  public float height;

  public CRect(float _x, float _y, float _width, float _height)
  {
    x = _x;
    y = _y;
    width = _width;
    height = _height;
  }

  public bool isCrossed(Vector2 point)
  {
    return point.x >= x && point.x <= x + width && point.y >= y && point.y <= y + height;
  }

  public bool isCrossed(Vector2 point, float radius)
  {
    // dx and dy are how far the point lies outside the rectangle on each axis, or zero inside it;
    // for example, x 0, width 10 and point.x 13 give dx 3.
    float dx = Mathf.Max(Mathf.Max(x - point.x, point.x - x - width), 0);
    float dy = Mathf.Max(Mathf.Max(y - point.y, point.y - y - height), 0);
    return dx * dx + dy * dy <= radius * radius;
  }

  public Rect toUnityRect()
  {
    return new Rect(x, y, width, height);
  }
}
