/*
 * Tracks one press at a time from the mouse and from touches by polling Unity input in onUpdate,
 * and sends begin, move, end and success callbacks to registered ITouched targets. When a press
 * starts and no target is selected, every enabled target that accepts the point is a candidate,
 * and the one whose touch center is nearest wins. Presses that no target captures, and releases
 * that happen while nothing is selected, go to the registered IEmptyTouched listeners instead. An
 * open dialog blocks selection and cancels a held press. isDown, isUp and the position getters
 * read the same input outside of onUpdate.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class CMonoTouch : CRelator
{
    /// <summary>
    /// Position of the latest touch recorded by isDown, isUp or onUpdate; the position getters read
    /// it only when mouse input is not supported.
    /// </summary>
    Vector2 currentTouchPosite;

    /// <summary>
    /// Targets in registration order; when two accepting targets are at equal distances, the
    /// earlier one keeps the selection because only a strictly smaller distance replaces it.
    /// </summary>
    LinkedList<ITouched> touchs;
    /// <summary>
    /// Listeners told about presses that no target captured and about releases while nothing was
    /// selected.
    /// </summary>
    LinkedList<IEmptyTouched> emptys;

    /// <summary>
    /// Target holding the current press, or null between presses; it persists across frames and
    /// decides whether onUpdate searches for a new target or follows this one.
    /// </summary>
    ITouched selectedTouch;

    /// <summary>
    /// Last position forwarded to the selected target; onUpdate compares against it to skip move
    /// callbacks when the pointer is still, and uses it as the end point when a press is cancelled.
    /// </summary>
    Vector2 lastTouchPosite;

    bool emptyTouch;

    // +++

    public CMonoTouch()
    {
        touchs = new LinkedList<ITouched>();
        emptys = new LinkedList<IEmptyTouched>();
        selectedTouch = null;
        createGO();
        enableUpdate();
    }

    /// <summary>
    /// A second registration of the same object is refused with a warning, so each target gets at
    /// most one callback per event.
    /// </summary>
    public void reg(ITouched touch)
    {
        if (touchs.Contains(touch))
        {
            warning("Touch already exist in TouchMgr");
        }
        else
        {
            touchs.AddLast(touch);
        }
    }

    public void reg(IEmptyTouched touch)
    {
        if (emptys.Contains(touch))
        {
            warning("EmptyTouch already exist in TouchMgr");
        }
        else
        {
            emptys.AddLast(touch);
        }
    }

    /// <summary>
    /// Clearing selectedTouch before removal keeps onUpdate from sending move or end callbacks to
    /// an object that has left the list; no onTouchEnd is sent here.
    /// </summary>
    public void unreg(ITouched touch)
    {
        if (touchs.Contains(touch))
        {
            if (selectedTouch == touch)
            {
                selectedTouch = null;
            }
            touchs.Remove(touch);
        }
        else
        {
            warning("Touch not found in TouchMgr");
        }
    }

    public void unreg(IEmptyTouched touch)
    {
        if (emptys.Contains(touch))
        {
            if ((object)selectedTouch == (object)touch)
            {
                selectedTouch = null;
            }
            emptys.Remove(touch);
        }
        else
        {
            warning("EmptyTouch not found in TouchMgr");
        }
    }

    /// <summary>
    /// True on the frame the left mouse button goes down or any touch begins; only the touch path
    /// stores a position, that of the first Began touch by index.
    /// </summary>
    public bool isDown()
    {
        if (Platform.isSupportMouse())
        {
            if (Input.GetKeyDown(KeyCode.Mouse0))
            {
                return true;
            }
        }

        if (Platform.isSupportTouch())
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (Input.touches[i].phase == TouchPhase.Began)
                {
                    currentTouchPosite = Input.touches[i].position;
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// True on the frame the left button is released or a touch ends, and also on every frame the
    /// cursor lies outside the screen rectangle, e.g. x = -1 or y = Screen.height.
    /// </summary>
    public bool isUp()
    {
        if (Platform.isSupportMouse())
        {
            if (Input.GetKeyUp(KeyCode.Mouse0))
            {
                return true;
            }
            if (Input.mousePosition.x < 0 ||
                Input.mousePosition.x >= Screen.width ||
                Input.mousePosition.y < 0 ||
                Input.mousePosition.y >= Screen.height)
            {
                return true;
            }
        }

        if (Platform.isSupportTouch())
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (Input.touches[i].phase == TouchPhase.Ended)
                {
                    currentTouchPosite = Input.touches[i].position;
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// The mouse position takes precedence whenever mouse input is supported; otherwise the stored
    /// touch position is returned, and the origin when neither input is supported.
    /// </summary>
    public Vector2 getPosite2()
    {
        if (Platform.isSupportMouse())
        {
            return Input.mousePosition;
        }

        if (Platform.isSupportTouch())
        {
            return currentTouchPosite;
        }

        return new Vector2(0, 0);
    }

    public float getPositeX()
    {
        if (Platform.isSupportMouse())
        {
            return Input.mousePosition.x;
        }

        if (Platform.isSupportTouch())
        {
            return currentTouchPosite.x;
        }

        return 0;
    }

    public float getPositeY()
    {
        if (Platform.isSupportMouse())
        {
            return Input.mousePosition.y;
        }

        if (Platform.isSupportTouch())
        {
            return currentTouchPosite.y;
        }

        return 0;
    }

    // --------------------
    // CRelator:

    public override void onUpdate()
    {
        // Set to false when a target took or finished the press this frame, so empty listeners do
        // not also see that press as empty.
        bool anyTouch = true;
        bool anyEmptyTouch = true;

        bool anyEmptyTouchBegin = false;
        bool anyEmptyTouchEnd = false;

        // Reset on every update; in the touch search it is shared by all touches that begin in the
        // same frame, so the nearest candidate over all of them wins.
        float bestDistance = float.MaxValue;
        float distance;

        // While a dialog exists no target can be selected, a held target is ended without success,
        // and empty listeners are not called.
        bool noDialog = !CGuiDialog.isExists();

        if (Platform.isSupportMouse())
        {
            if (selectedTouch == null)
            {
                // On press, every enabled target that accepts the cursor is a candidate; e.g. two
                // accepting targets whose centers are 10 and 4 pixels away give the 4-pixel one.
                if (Input.GetKeyDown(KeyCode.Mouse0))
                {
                    anyEmptyTouchBegin = true;
                    for (LinkedListNode<ITouched> i = touchs.First; i != null; i = i.Next)
                    {
                        distance = (i.Value.getTouchCenter() - (Vector2)Input.mousePosition).magnitude;
                        if (i.Value.isTouchEnabled())
                        {
                            if (noDialog && i.Value.isTouchSelected(Input.mousePosition))
                            {
                                if (selectedTouch == null || distance < bestDistance)
                                {
                                    bestDistance = distance;
                                    selectedTouch = i.Value;
                                }
                            }
                        }
                    }
                    if (selectedTouch != null)
                    {
                        selectedTouch.onTouchBegin(Input.mousePosition);
                        lastTouchPosite = Input.mousePosition;
                        anyTouch = false;
                    }
                }
                else if (Input.GetKeyUp(KeyCode.Mouse0))
                {
                    // A release with nothing selected is reported to empty listeners further down.
                    anyEmptyTouchEnd = true;
                }
            }
            else
            {
                if (selectedTouch.isTouchEnabled() && noDialog)
                {
                    // A release ends the press, and it counts as a success only if the target
                    // still accepts the release point.
                    if (Input.GetKeyUp(KeyCode.Mouse0))
                    {
                        selectedTouch.onTouchEnd(Input.mousePosition);
                        if (selectedTouch.isTouchSelected(Input.mousePosition))
                        {
                            selectedTouch.onTouchSuccess();
                        }
                        selectedTouch = null;
                    }
                    else
                    {
                        // Moves are forwarded only when the cursor has changed position; dragging
                        // off the target or out of the screen ends the press without success.
                        if (Input.mousePosition.x != lastTouchPosite.x ||
                            Input.mousePosition.y != lastTouchPosite.y)
                        {
                            if (selectedTouch.isTouchSelected(Input.mousePosition) &&
                                Input.mousePosition.x >= 0 &&
                                Input.mousePosition.x < Screen.width &&
                                Input.mousePosition.y >= 0 &&
                                Input.mousePosition.y < Screen.height)
                            {
                                selectedTouch.onTouchMove(Input.mousePosition);
                                lastTouchPosite = Input.mousePosition;
                            }
                            else
                            {
                                selectedTouch.onTouchEnd(Input.mousePosition);
                                selectedTouch = null;
                                anyTouch = false;
                            }
                        }
                    }
                }
                else
                {
                    // A target that became disabled, or a dialog that appeared, cancels the press
                    // at the last forwarded position without success.
                    selectedTouch.onTouchEnd(lastTouchPosite);
                    selectedTouch = null;
                }
            }
        }

        if (Platform.isSupportTouch())
        {
            // Keeps the position of the last touch, by index, that moved, began or ended, so
            // getPosite2 can report it when mouse input is not supported.
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (Input.touches[i].phase == TouchPhase.Moved ||
                    Input.touches[i].phase == TouchPhase.Began ||
                    Input.touches[i].phase == TouchPhase.Ended)
                {
                    currentTouchPosite = Input.touches[i].position;
                }
            }

            if (selectedTouch == null)
            {
                // Same nearest-center selection as the mouse path, repeated for each touch that
                // begins this frame.
                for (int i = 0; i < Input.touchCount; i++)
                {
                    if (Input.touches[i].phase == TouchPhase.Began)
                    {
                        anyEmptyTouchBegin = true;
                        for (LinkedListNode<ITouched> j = touchs.First; j != null; j = j.Next)
                        {
                            distance = (j.Value.getTouchCenter() - Input.touches[i].position).magnitude;
                            if (j.Value.isTouchEnabled())
                            {
                                if (noDialog && j.Value.isTouchSelected(Input.touches[i].position))
                                {
                                    if (selectedTouch == null || distance < bestDistance)
                                    {
                                        bestDistance = distance;
                                        selectedTouch = j.Value;
                                    }
                                }
                            }
                        }
                        if (selectedTouch != null)
                        {
                            // lastTouchPosite is set to the press point so the first move is
                            // compared against it.
                            lastTouchPosite = Input.touches[i].position;
                            selectedTouch.onTouchBegin(Input.touches[i].position);
                            anyTouch = false;
                        }
                    }
                    else if (Input.touches[i].phase == TouchPhase.Ended)
                    {
                        anyEmptyTouchEnd = true;
                    }
                }
            }
            else
            {
                if (selectedTouch.isTouchEnabled() && noDialog)
                {
                    // The first touch that ends, from any finger, finishes the press; a moved
                    // touch that leaves the target cancels it without success; a moved touch still
                    // on the target is forwarded and the loop goes on.
                    for (int i = 0; i < Input.touchCount; i++)
                    {
                        if (Input.touches[i].phase == TouchPhase.Ended)
                        {
                            selectedTouch.onTouchEnd(Input.touches[i].position);
                            if (selectedTouch.isTouchSelected(Input.touches[i].position))
                            {
                                selectedTouch.onTouchSuccess();
                            }
                            selectedTouch = null;
                            anyTouch = false;
                            break;
                        }
                        else if (Input.touches[i].phase == TouchPhase.Moved)
                        {
                            if (lastTouchPosite != Input.touches[i].position)
                            {
                                if (!selectedTouch.isTouchSelected(Input.touches[i].position))
                                {
                                    selectedTouch.onTouchEnd(Input.touches[i].position);
                                    selectedTouch = null;
                                    break;
                                }
                                lastTouchPosite = Input.touches[i].position;
                                selectedTouch.onTouchMove(lastTouchPosite);
                            }
                        }
                    }
                }
                else
                {
                    selectedTouch.onTouchEnd(lastTouchPosite);
                    selectedTouch = null;
                }
            }
        }

        // Empty begin goes to enabled listeners only when a press started while nothing was
        // selected and no target took it; the position comes from getPosite2, so it is the mouse
        // position whenever mouse input is supported.
        if (anyTouch)
        {
            if (anyEmptyTouchBegin)
            {
                for (LinkedListNode<IEmptyTouched> i = emptys.First; i != null; i = i.Next)
                {
                    if (i.Value.isEmptyTouchEnabled())
                    {
                        if (noDialog)
                        {
                            i.Value.onTouchBeginEmpty(getPosite2());
                        }
                    }
                }
            }
        }

        // Empty end fires for releases seen while nothing was selected when the frame's checks
        // began.
        if (anyEmptyTouch)
        {
            if (anyEmptyTouchEnd)
            {
                for (LinkedListNode<IEmptyTouched> i = emptys.First; i != null; i = i.Next)
                {
                    if (i.Value.isEmptyTouchEnabled())
                    {
                        if (noDialog)
                        {
                            i.Value.onTouchEndEmpty(getPosite2());
                        }
                    }
                }
            }
        }
    }
}
