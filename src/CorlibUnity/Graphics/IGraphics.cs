/*
 * Graphics helper that builds a transform matrix from position, rotation, scale and a filtering
 * flag, and maps positions through prepare and deprepare conversions.
 */
using UnityEngine;

public interface IGraphics
{
    void buildMatrix(
        Vector3 posite,
        Quaternion rotate,
        Vector3 scale,
        bool filtering,
        out Matrix4x4 matrix
    );
    Vector3 preparePosite(Vector3 posite);
    Vector2 depreparePosite(Vector3 posite);
}
