/*
 * Turns the first touch, or a held left mouse button, into drag events each frame. A drag begins
 * on the first nonzero move, is classed once as horizontal or vertical, and is reported through
 * HorizenDrag or VerticalDrag until the pointer is released.
 */
using System;
using UnityEngine;

/// <summary>
/// The battle's screen input: a lock that holds all input back, and the horizontal and vertical
/// drags (a drag counts as one or the other by its first move).
/// </summary>
public class InputManager : Singleton<InputManager>
{
    public enum DRAG_STATE
    {
        BEGIN,
        DRAGGING,
        END,
    }

    private readonly Locker _inputLock = new Locker();
    private Vector2? _lastPosition;

    public Locker InputLock { get { return _inputLock; } }

    public Action<DRAG_STATE, DragInfo> HorizenDrag;
    public Action<DRAG_STATE, DragInfo> VerticalDrag;

    public bool IsHorizontalDrag { get; private set; }
    public bool IsVerticalDrag { get; private set; }

    protected override void Initialize()
    {
    }

    private void Update()
    {
        Vector2? position = null;
        if (Input.touchCount >= 1)
        {
            position = Input.GetTouch(0).position;
        }
        else if (Input.GetMouseButton(0))
        {
            position = Input.mousePosition;
        }

        // A position is needed both this frame and last frame, so a drag starts on the second
        // frame of contact at the earliest. While InputLock is locked nothing begins or continues,
        // yet _lastPosition still updates every frame.
        if (position.HasValue && _lastPosition.HasValue && !_inputLock.IsLocked)
        {
            var info = new DragInfo { position = position.Value, delta = position.Value - _lastPosition.Value };
            if (!IsHorizontalDrag && !IsVerticalDrag && info.delta != Vector2.zero)
            {
                // Ties go horizontal: a delta of (3, -3) gives a horizontal drag.
                IsHorizontalDrag = Mathf.Abs(info.delta.x) >= Mathf.Abs(info.delta.y);
                IsVerticalDrag = !IsHorizontalDrag;
                Notify(DRAG_STATE.BEGIN, info);
            }
            else if (IsHorizontalDrag || IsVerticalDrag)
            {
                Notify(DRAG_STATE.DRAGGING, info);
            }
        }
        else if (!position.HasValue && (IsHorizontalDrag || IsVerticalDrag))
        {
            // Runs before the flags are cleared, so Notify still picks the handler of the drag
            // that is ending.
            Notify(DRAG_STATE.END, new DragInfo { position = _lastPosition ?? Vector2.zero });
            IsHorizontalDrag = IsVerticalDrag = false;
        }
        _lastPosition = position;
    }

    private void Notify(DRAG_STATE state, DragInfo info)
    {
        var handler = IsHorizontalDrag ? HorizenDrag : VerticalDrag;
        if (handler != null) handler(state, info);
    }
}
