/*
 * Gives touch input the delayed tooltips NGUI gives the mouse. Every frame ProcessTouches raycasts
 * when a finger goes down or moves. When the touch lands on a new object, it stores that object in
 * mHover and sets mTooltipTime tooltipDelay seconds ahead, and Update sends OnTooltip(true) to the
 * object once that time passes. Presses, releases and moving onto another object send
 * OnTooltip(false). The state is static, so UICustomTooltip reads mTooltip to anchor the tooltip,
 * and all fingers share one mTouch record.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Displays the tooltip when the game object is hovered.
/// </summary>

public class UITouchTooltip : MonoBehaviour
{
    static public RaycastHit lastHit;
    static public GameObject hoveredObject;

    // Current tooltip
    static GameObject mHover;
    static UICamera.MouseOrTouch mTouch = new UICamera.MouseOrTouch();
    static public Vector2 lastTouchPosition = Vector2.zero;
    static public UICamera.MouseOrTouch currentTouch = null;
    static public int currentTouchID = -1;
    static Dictionary<int, UICamera.MouseOrTouch> mTouches = new Dictionary<int, UICamera.MouseOrTouch>();
    
    public float tooltipDelay = 1f;

    static public GameObject mTooltip = null;
    static public bool showTooltips = true;

    float mTooltipTime;

    /// <summary>
    /// Update the current tooltip.
    /// </summary>
    
    void Update()
    {
        ProcessTouches();

        // A zero mTooltipTime means no tooltip is pending.
        if (mHover != null && showTooltips && mTooltipTime != 0f && mTooltipTime < RealTime.time)
        {
            mTooltip = mHover;
            ShowTooltip(true);
        }
    }

    public static UICamera.MouseOrTouch GetTouch(int id)
    {
        UICamera.MouseOrTouch touch = null;
        if (!mTouches.TryGetValue(id, out touch))
        {
            touch = new UICamera.MouseOrTouch();
            // A new finger starts with touchBegan true, so its first processed frame raycasts even
            // if its phase is not Began.
            touch.touchBegan = true;
            mTouches.Add(id, touch);
        }
        return touch;
    }

    /// <summary>
    /// Remove a touch event from the list.
    /// </summary>

    public static void RemoveTouch(int id) { mTouches.Remove(id); }

    public void ProcessTouches()
    {
        // Process touches
        for (int i = 0; i < Input.touchCount; ++i)
        {
            Touch input = Input.GetTouch(i);
            lastTouchPosition = input.position;
            mTouch.delta = lastTouchPosition - mTouch.pos;
            mTouch.pos = input.position;

            // Here "pressed" means the finger moved more than a tiny squared distance since the
            // last processed touch.
            bool pressed = mTouch.delta.sqrMagnitude > 0.001f;

            currentTouchID = input.fingerId;
            currentTouch = GetTouch(currentTouchID);

            bool performRaycast = input.phase == TouchPhase.Began || currentTouch.touchBegan;

            bool unpressed = input.phase == TouchPhase.Canceled ||
                           input.phase == TouchPhase.Ended;
            currentTouch.touchBegan = false;

            if (performRaycast || pressed)
            {                
                // Raycast into the screen
                if (UICamera.Raycast(input.position))
                {
                    hoveredObject = UICamera.hoveredObject;
                }
                else
                {
                    hoveredObject = null;
                }
                mTouch.current = hoveredObject;
                currentTouch.current = hoveredObject;
            }

            // Compares the object under the touch now with the one from the previous pass.
            bool isDifferent = mTouch.last != mTouch.current;

            if (performRaycast || unpressed)
            {
                mTooltipTime = 0f;
            }

            if (pressed && isDifferent)
            {
                // With a tooltip pending, moving to a new object restarts the delay; otherwise any
                // shown tooltip is hidden.
                if (mTooltipTime != 0f)
                {
                    mTooltipTime = RealTime.time + tooltipDelay;
                }
                else if (mTooltip != null) ShowTooltip(false);
            }

            // We're no longer over the tooltip
            if ( performRaycast && mHover != null && isDifferent)
            {
                if (mTooltip != null) ShowTooltip(false);
                mHover = null;
            }

            // Send the appropriate events
            ProcessTouch(performRaycast, unpressed);

            if (unpressed)
            {
                RemoveTouch(currentTouchID);
                mTouch.current = null;
            }
            currentTouch = null;
            
            // Starts the delay only when a touch begins on a different object; mTooltipTime was
            // cleared above, so touching the same object again leaves nothing pending.
            if (performRaycast && isDifferent)
            {
                mTooltipTime = RealTime.time + tooltipDelay;
                mHover = mTouch.current;
            }

            mTouch.last = mTouch.current;
        }
    }

    /// <summary>
    /// ProcessTouches passes performRaycast as the press flag, so each new touch hides a shown
    /// tooltip and records the object under it as pressed.
    /// </summary>
    public void ProcessTouch(bool pressed, bool unpressed)
    {
        // Process the touch
        if (pressed)
        {
            if (mTooltip != null) ShowTooltip(false);
            currentTouch.pressed = currentTouch.current;
        }

        if (unpressed)
        {
            if (mTooltip != null) ShowTooltip(false);

            if ( currentTouch.pressed != null)
            {
                // mTooltipTime was zeroed for a release in ProcessTouches, so this alone does not
                // bring up a tooltip.
                mHover = currentTouch.current;
            }
        }
    }

    void ShowTooltip(bool val)
    {
        // Clears the pending time; on hide mTooltip is also cleared, so the next show needs a new
        // hover.
        mTooltipTime = 0f;
        UICamera.Notify(mTooltip, "OnTooltip", val);
        if (!val) mTooltip = null;
    }
}
