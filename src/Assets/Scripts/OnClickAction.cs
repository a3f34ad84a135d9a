/*
 * Runs the assigned action on a click, unless doAction is false or a tooltip is showing, which
 * OnTooltip records.
 */
using UnityEngine;

public class OnClickAction : MonoBehaviour
{
    public delegate void Action();

    public Action action;

    public bool doAction = true;

    bool mTooltip;

    void OnClick()
    {
        if (action != null && !mTooltip && doAction)
        {
            action();
        }
    }

    void OnTooltip(bool show)
    {
        mTooltip = show;
    }
}
