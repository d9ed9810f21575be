// Replacement for the EasyGesture asset (outside code, written anew from its callers): raises
// onTap for a short touch of one finger and onZoom while two fingers pinch.
using UnityEngine;

public class EasyGesture : MonoBehaviour
{
    public enum Gesture { UP, DOWN, LEFT, RIGHT, ZoomIN, ZoomOUT }

    public delegate void Tap(int tapCount);
    public delegate void Zoom(Gesture dir, float value, float speed);

    public static event Tap onTap;
    public static event Zoom onZoom;

    public float tapTime = 0.3f;
    public float tapMove = 20;

    float touchStart;
    Vector2 startPos;
    float lastDistance = -1;

    /// <summary>
    /// A pinch reports each frame's change of the fingers' distance in pixels, and its speed in
    /// hundreds of pixels a second; fingers moving apart zoom in. A finger touching down starts a
    /// new pinch.
    /// </summary>
    void Update()
    {
        if (Input.touchCount == 2)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(1).phase == TouchPhase.Began)
                lastDistance = -1;
            float distance = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
            float change = Mathf.Abs(distance - lastDistance);
            if (lastDistance >= 0 && change > 0 && onZoom != null)
                onZoom(distance > lastDistance ? Gesture.ZoomIN : Gesture.ZoomOUT, change, change / Time.deltaTime * 0.01f);
            lastDistance = distance;
            return;
        }
        lastDistance = -1;
        if (Input.touchCount != 1)
            return;
        Touch touch = Input.GetTouch(0);
        if (touch.phase == TouchPhase.Began)
        {
            touchStart = Time.time;
            startPos = touch.position;
        }
        else if (touch.phase == TouchPhase.Ended && Time.time - touchStart <= tapTime
            && Vector2.Distance(touch.position, startPos) <= tapMove && onTap != null)
        {
            onTap(Mathf.Max(1, touch.tapCount));
        }
    }
}
