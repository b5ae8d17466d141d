/*
 * Touch target contract: hit-test a position, give a touch center, and receive begin, move, end
 * and success events.
 */
using UnityEngine;

public interface ITouched
{
    bool isTouchSelected(Vector2 touchPosite);
    Vector2 getTouchCenter();
    void onTouchBegin(Vector2 posite);
    void onTouchEnd(Vector2 posite);
    void onTouchMove(Vector2 posite);
    void onTouchSuccess();
    bool isTouchEnabled();
}
