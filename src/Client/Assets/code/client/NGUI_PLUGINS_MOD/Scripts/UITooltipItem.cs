/*
 * Answers NGUI's OnTooltip message by showing its text through UITooltip and then calling onShow,
 * or by hiding the tooltip with null.
 */
using System;
using UnityEngine;

public class UITooltipItem : MonoBehaviour
{
    public string text;
    public Action onShow;

    void OnTooltip(bool show)
    {
        if (show)
        {
            UITooltip.ShowText(text);
            if (onShow != null)
            {
                onShow();
            }
        }
        else
        {
            UITooltip.ShowText(null);
        }
    }
}
