/*
 * Base contract for placed objects: release state, repeatPosite, and position, scale and rotation
 * accessors in 3D, 2D and single-axis forms, plus bounds queries and a 2D overlap test. Members
 * ending in 2 take or return the x/y pair, while the X, Y and Z forms handle one component.
 */
using UnityEngine;

public interface IObject3D
{
    #region IRelease

    void release();
    bool isReleased();

    #endregion

    #region IStepable

    /// <summary>
    /// repeatPosite sits alone under the IStepable region, apart from the position setters below.
    /// </summary>
    void repeatPosite();
    #endregion

    #region methods

    void setPosite(float x, float y, float z);
    Vector3 getPosite();
    void setPosite(Vector3 _posite);
    void setPosite2(Vector2 _posite);
    void setPosite2(float x, float y);
    void setPositeX(float x);
    void setPositeY(float y);
    void setPositeZ(float z);
    Vector2 getPosite2();
    float getPositeX();
    float getPositeY();
    float getPositeZ();

    void setScale(float x, float y, float z);
    void setScale(Vector3 _scale);
    void setScale2(Vector2 _scale);
    void setScale2(float x, float y);
    /// <summary>
    /// Equal-scale setters take a single float instead of a vector, in a 3D and a 2D form.
    /// </summary>
    void setEqualScale(float _scale);
    void setEqualScale2(float _scale);
    Vector3 getScale();
    Vector2 getScale2();
    float getScaleX();
    float getScaleY();
    float getScaleZ();

    /// <summary>
    /// Rotation comes as a Quaternion, or in the 2 form as a single float.
    /// </summary>
    void setRotate(Quaternion _rotate);
    Quaternion getRotate();
    void setRotate2(float _rotate);
    float getRotate2();

    /// <summary>
    /// Size, min, max and center each follow the same Vector3, Vector2 and per-axis pattern as the
    /// frame queries of ISprite.
    /// </summary>
    Vector3 getSize();
    Vector2 getSize2();
    float getSizeX();
    float getSizeY();
    float getSizeZ();

    Vector3 getMin();
    Vector2 getMin2();
    float getMinX();
    float getMinY();
    float getMinZ();

    Vector3 getMax();
    Vector2 getMax2();
    float getMaxX();
    float getMaxY();
    float getMaxZ();

    Vector3 getCenter();
    Vector2 getCenter2();
    float getCenterX();
    float getCenterY();
    float getCenterZ();

    /// <summary>
    /// isCrossed2 tests against a CObject3D using an E_CROSS mode: RECTANGLE, CIRCLE or
    /// CIRCLE_CENTER.
    /// </summary>
    bool isCrossed2(CObject3D obj, E_CROSS cross);

    #endregion
}
