/*
 * Builds TRS matrices for drawing and can snap the position to whole units. preparePosite returns
 * positions unchanged, and depreparePosite keeps only x and y.
 */
using UnityEngine;

/// <summary>
/// Базовий класс графики.
/// </summary>
public class CBaseGraphics : IGraphics
{
    //!Конструктор.
    public CBaseGraphics() { }
    public void buildMatrix(Vector3 posite, Quaternion rotate, Vector3 scale, bool filtering, out Matrix4x4 matrix)
    {
        // Without filtering, x and y are cast to int, which truncates toward zero: 3.7 becomes 3
        // and -3.7 becomes -3. z is left as it is.
        if (!filtering)
        {
            posite.x = (int)posite.x;
            posite.y = (int)posite.y;
        }
        matrix = Matrix4x4.TRS(posite, rotate, scale);
    }
    public Vector3 preparePosite(Vector3 posite) { return posite; }
    public Vector2 depreparePosite(Vector3 posite) { return new Vector2(posite.x, posite.y); }
}
