/*
 * Sprite button variant carrying a CText, placed through an x/y offset and a width.
 */
using UnityEngine;

public interface ITextButton : IObject3D, IDrawable, IPreDrawable, ISprite, IButton, ITouched
{
    CText getText();
    void setTextDelta(float x, float y, float width);
    void setTextDelta(Vector2 posite, float width);
}
