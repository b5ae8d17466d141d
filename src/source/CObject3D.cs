/*
 * Holds the position, scale and rotation of a relator, plus a bounding box taken from getMin and
 * getSize, which subclasses override, and 2D overlap tests. Every setter goes through setPosite,
 * setScale or setRotate. Each of these stores the value, then calls an overridable onChange hook
 * that may alter it through ref. Only the position is copied to the game object's transform, and
 * only when a game object exists.
 */
using UnityEngine;

public class CObject3D : CRelator
{
  private Vector3 posite;
  private Vector3 scale;
  private Quaternion rotate;

  public CObject3D()
  {
    posite = Vector3.zero;
    scale = new Vector3(1, 1, 1);
    rotate = Quaternion.identity;
  }

  public void setPosite(Vector3 _posite)
  {
    posite = _posite;
    // The hook runs before the transform update, so any change it makes to the ref value is what
    // reaches the game object.
    onChangePosite(ref posite);
    if (getGO() != null)
    {
      getGO().transform.position = posite;
    }
  }

  public void setPosite(float x, float y, float z)
  {
    setPosite(new Vector3(x, y, z));
  }

  public void setPosite2(Vector2 _posite)
  {
    // The 2D and single-axis setters keep the other stored components and go through setPosite, so
    // the hook and the transform update run for them as well.
    setPosite(new Vector3(_posite.x, _posite.y, posite.z));
  }

  public void setPosite2(float x, float y)
  {
    setPosite(new Vector3(x, y, posite.z));
  }

  public void setPositeX(float x)
  {
    setPosite(new Vector3(x, posite.y, posite.z));
  }

  public void setPositeY(float y)
  {
    setPosite(new Vector3(posite.x, y, posite.z));
  }

  public void setPositeZ(float z)
  {
    setPosite(new Vector3(posite.x, posite.y, z));
  }

  public void repeatPosite()
  {
    // Reapplies the current position, which runs the hook and the transform update again.
    setPosite(posite);
  }

  public Vector3 getPosite()
  {
    return posite;
  }

  public Vector2 getPosite2()
  {
    return new Vector2(posite.x, posite.y);
  }

  public float getPositeX()
  {
    return posite.x;
  }

  public float getPositeY()
  {
    return posite.y;
  }

  public float getPositeZ()
  {
    return posite.z;
  }

  public void setScale(Vector3 _scale)
  {
    scale = _scale;
    // Scale and rotation are only stored here; nothing in this class applies them to the game
    // object.
    onChangeScale(ref scale);
  }

  public void setScale(float x, float y, float z)
  {
    setScale(new Vector3(x, y, z));
  }

  public void setScale2(Vector2 _scale)
  {
    setScale(new Vector3(_scale.x, _scale.y, scale.z));
  }

  public void setScale2(float x, float y)
  {
    setScale(new Vector3(x, y, scale.z));
  }

  public void setEqualScale(float _scale)
  {
    setScale(new Vector3(_scale, _scale, _scale));
  }

  public void setEqualScale2(float _scale)
  {
    setScale(new Vector3(_scale, _scale, scale.z));
  }

  public Vector3 getScale()
  {
    return scale;
  }

  public Vector2 getScale2()
  {
    return new Vector2(scale.x, scale.y);
  }

  public float getScaleX()
  {
    return scale.x;
  }

  public float getScaleY()
  {
    return scale.y;
  }

  public float getScaleZ()
  {
    return scale.z;
  }

  public void setRotate(Quaternion _rotate)
  {
    rotate = _rotate;
    onChangeRotate(ref rotate);
  }

  public void setRotate2(float _rotate)
  {
    setRotate(Quaternion.Euler(0, 0, _rotate));
  }

  public Quaternion getRotate()
  {
    return rotate;
  }

  public float getRotate2()
  {
    // Unity reports Euler angles between 0 and 360, so after setRotate2(-90) this reads back about
    // 270.
    return rotate.eulerAngles.z;
  }

  /// <summary>
  /// Size and min are zero unless overridden; isCrossed2 treats min, max and center as offsets from
  /// the position.
  /// </summary>
  public virtual Vector3 getSize()
  {
    return Vector3.zero;
  }

  public Vector2 getSize2()
  {
    Vector3 size = getSize();
    return new Vector2(size.x, size.y);
  }

  public float getSizeX()
  {
    return getSize().x;
  }

  public float getSizeY()
  {
    return getSize().y;
  }

  public float getSizeZ()
  {
    return getSize().z;
  }

  public virtual Vector3 getMin()
  {
    return Vector3.zero;
  }

  public Vector2 getMin2()
  {
    Vector3 min = getMin();
    return new Vector2(min.x, min.y);
  }

  public float getMinX()
  {
    return getMin().x;
  }

  public float getMinY()
  {
    return getMin().y;
  }

  public float getMinZ()
  {
    return getMin().z;
  }

  public Vector3 getMax()
  {
    return getMin() + getSize();
  }

  public Vector2 getMax2()
  {
    Vector3 max = getMax();
    return new Vector2(max.x, max.y);
  }

  public float getMaxX()
  {
    return getMax().x;
  }

  public float getMaxY()
  {
    return getMax().y;
  }

  public float getMaxZ()
  {
    return getMax().z;
  }

  public Vector3 getCenter()
  {
    return getMin() + getSize() / 2;
  }

  public Vector2 getCenter2()
  {
    Vector3 center = getCenter();
    return new Vector2(center.x, center.y);
  }

  public float getCenterX()
  {
    return getCenter().x;
  }

  public float getCenterY()
  {
    return getCenter().y;
  }

  public float getCenterZ()
  {
    return getCenter().z;
  }

  public bool isCrossed2(CObject3D obj, E_CROSS cross)
  {
    if (cross == E_CROSS.RECTANGLE)
    {
      // RECTANGLE checks whether the boxes, each shifted by its position, overlap on both axes,
      // with touching edges counting; for example, two boxes with min 0 and size 10 placed at x 0
      // and x 10 cross.
      return getPositeX() + getMinX() <= obj.getPositeX() + obj.getMaxX() && obj.getPositeX() + obj.getMinX() <= getPositeX() + getMaxX()
        && getPositeY() + getMinY() <= obj.getPositeY() + obj.getMaxY() && obj.getPositeY() + obj.getMinY() <= getPositeY() + getMaxY();
    }
    // Other modes compare the distance between centers with half of this object's larger side, and
    // CIRCLE adds the same for the other object. For example, two 10x4 objects with centers 9
    // apart cross under CIRCLE (radius 10) but not under the other modes (radius 5).
    float distance = (getPosite2() + getCenter2() - obj.getPosite2() - obj.getCenter2()).magnitude;
    float radius = Mathf.Max(getSizeX(), getSizeY()) / 2;
    if (cross == E_CROSS.CIRCLE)
    {
      radius += Mathf.Max(obj.getSizeX(), obj.getSizeY()) / 2;
    }
    return distance <= radius;
  }

  protected virtual void onChangePosite(ref Vector3 newPosite)
  {
  }

  protected virtual void onChangeScale(ref Vector3 newScale)
  {
  }

  protected virtual void onChangeRotate(ref Quaternion newRotate)
  {
  }
}
