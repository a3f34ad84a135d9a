/*
 * Holds the location frame's widgets: top and bottom panels, four money labels, level, health and
 * experience bars, and links.
 */
using UnityEngine;

public class LocationFrameControl
{
	public UIPanel panelTop;
	public UIPanel panelBottom;
	public UILabel[] money = new UILabel[4];
	public GameObject moneyFrame;
	public UILabel level;
	public GameObject pbcFrame;
	public ProgressBarControl progressHealth;
	public ProgressBarControl progressExperience;
	public GameObject bankLink;
	public GameObject timeFrame;
	public UILabel screenName;
}
