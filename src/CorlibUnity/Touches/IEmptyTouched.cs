/*
 * Callbacks for empty touches at begin and end positions, plus an isEmptyTouchEnabled query.
 */
using UnityEngine;

public interface IEmptyTouched
{
    void onTouchBeginEmpty(Vector2 posite);
    void onTouchEndEmpty(Vector2 posite);
    bool isEmptyTouchEnabled();
}
