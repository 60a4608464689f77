/*
 * Turns pointer input into joystick messages for the player's seat. A press records the touch's
 * viewport point and moves the area there. Each drag measures the offset from that point in screen
 * units, clamps it to the radius, moves the thumb and sends a drag message, plus a move message
 * when resuming from a pause. Update sends the move again and pauses once the axis stays unchanged
 * for five frames. Release restores the area, centers the thumb and sends stop.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MovableJoystickController : EventTrigger
{
    [SerializeField]
    private Camera uiCamera;
    [SerializeField]
    private Transform area;
    [SerializeField]
    private Transform thumb;
    [SerializeField]
    private float moveableRadius;

    /// <summary>
    /// Starts true so the first drag after a press always sends a move message; while true, Update
    /// counts no frames.
    /// </summary>
    private bool isPause = true;

    private Vector2 initialPosition;
    private Vector2 touchOffset;
    private Vector2 joystickAxis;
    private Vector2 lastJoystickAxis;
    private int equalNumber;

    void Start()
    {
        if (uiCamera == null)
            uiCamera = Camera.main;
        if (area == null)
            area = transform.Find("JoystickArea");
        if (thumb == null)
            thumb = transform.Find("JoystickArea/JoystickThumb");
        // Zero means unset, so half the area's width is used; for example, an area 200 wide gives
        // a radius of 100.
        if (moveableRadius == 0)
            moveableRadius = area.GetComponent<RectTransform>().sizeDelta.x / 2;
        initialPosition = area.localPosition;
    }

    void Update()
    {
        if (!isPause)
        {
            if (lastJoystickAxis == joystickAxis)
            {
                equalNumber++;
                // The counter reaches 5 on the fifth consecutive unchanged frame, which triggers
                // the repeated move report and pauses again.
                if (equalNumber > 4)
                {
                    isPause = true;
                    equalNumber = 0;
                    Facade.Instance.SendMessageCommand("CHARACTER_NOTIFY_BY_ID", LANVAZA.GameData.BattleStateData.SelfSeatId, "JOYSTICK_MOVE", joystickAxis);
                }
            }
            else
            {
                lastJoystickAxis = joystickAxis;
                equalNumber = 0;
            }
        }
    }

    public override void OnDrag(PointerEventData eventData)
    {
        Vector3 v3 = uiCamera.ScreenToViewportPoint(eventData.position);
        joystickAxis.Set((v3.x - touchOffset.x) * LANVAZA.GameData.ScreenWidth, (v3.y - touchOffset.y) * LANVAZA.GameData.ScreenHeight);
        // For example, with radius 100, an offset of (120, 160) has length 200 and is scaled down
        // to (60, 80).
        joystickAxis = Vector2.ClampMagnitude(joystickAxis, moveableRadius);
        thumb.localPosition = joystickAxis;
        Facade.Instance.SendMessageCommand("CHARACTER_NOTIFY_BY_ID", LANVAZA.GameData.BattleStateData.SelfSeatId, "JOYSTICK_DRAG", joystickAxis);
        if (isPause)
        {
            isPause = false;
            equalNumber = 0;
            Facade.Instance.SendMessageCommand("CHARACTER_NOTIFY_BY_ID", LANVAZA.GameData.BattleStateData.SelfSeatId, "JOYSTICK_MOVE", joystickAxis);
        }
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        Vector3 v3 = uiCamera.ScreenToViewportPoint(eventData.position);
        touchOffset.Set(v3.x, v3.y);
        v3.Set((touchOffset.x - 0.5f) * LANVAZA.GameData.ScreenWidth, (touchOffset.y - 0.5f) * LANVAZA.GameData.ScreenHeight, 0);
        area.localPosition = v3;
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        isPause = true;
        area.localPosition = initialPosition;
        thumb.localPosition = Vector3.zero;
        Facade.Instance.SendMessageCommand("CHARACTER_NOTIFY_BY_ID", LANVAZA.GameData.BattleStateData.SelfSeatId, "JOYSTICK_STOP");
    }
}
