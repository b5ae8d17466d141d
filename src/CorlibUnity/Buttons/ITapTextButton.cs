/*
 * Tap button that also exposes a CText, placed by an offset and a width.
 */
using UnityEngine;

public interface ITapTextButton : IObject3D, IPreDrawable, ITapButton, ITouched
{
    CText getText();
    void setTextDelta(float x, float y, float width);
    void setTextDelta(Vector2 posite, float width);
}
