/*
 * Groups a progress bar's object, background, NGUI slider and text label.
 */
using UnityEngine;

public class ProgressBarControl
{
	public GameObject gameObject;
	public UISprite backgroundSprite;
	public GameObject background;
	public UISlider slider;
	public UILabel label;
}
