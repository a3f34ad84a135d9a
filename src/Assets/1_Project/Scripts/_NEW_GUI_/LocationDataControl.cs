/*
 * Builds the location screen's transition buttons and the compass arrows attached to them. init
 * picks three vertical slots for the screen size and must run before showTransitions.
 * showTransitions first destroys the panels from its last call, then fills the left column's slots
 * and the right column's, one panel per destination. Reachable destinations open the location when
 * clicked; others are half transparent with no collider. Destinations the compass points at get an
 * arrow, and these arrows are returned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class LocationDataControl
{
	public UIPanel panel;
	/// <summary>
	/// Vertical slot offsets, top to bottom, scaled by pixelSize; with the two columns this gives
	/// room for at most six buttons.
	/// </summary>
	private int[] locationTransitionY;
	/// <summary>
	/// The left column is filled first, then the right; any transitions past the sixth get no
	/// button.
	/// </summary>
	private UIWidget.Pivot[] pivots = {UIWidget.Pivot.Left, UIWidget.Pivot.Right};
	private List<UIPanel> panels;


	public void init(GSize gSize)
	{
		if (gSize == GSize.G480)
		{
			locationTransitionY = new[] {25, -10, -45};
		}
		else
		{
			locationTransitionY = new[] {60, 10, -40};
		}
	}


	public List<GameObject> showTransitions(ScreenManager screenManager, Location locationFrom)
	{
		Style locationButtonStyle;
		int lineWidth;
		if (ScreenManager.Instance.gSize == GSize.G480)
		{
			locationButtonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "F2CE3D",
				 UILabel.Effect.Outline, Color.black, Vector2.one);
			lineWidth = ScaleUtils.scaledPosition(100);
		}
		else
		{
			locationButtonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "F2CE3D",
			UILabel.Effect.Outline, Color.black, Vector2.one);
			lineWidth = ScaleUtils.scaledPosition(120);
		}
		// Panels are kept between calls so the next call can destroy the old buttons before
		// building new ones.
		if (panels == null)
		{
			panels = new List<UIPanel>(6);
		}
		else
		{
			foreach (UIPanel panel in panels)
			{
				NGUITools.Destroy(panel.gameObject);
			}
			panels.Clear();
		}
		List<int> transitions = locationFrom.Transitions;
		// Returns null instead of an empty list when there are no transitions, after the old
		// panels have already been removed.
		if (transitions == null)
		{
			return null;
		}
		int transitionCounter = 0;
		List<int> locationIds = Compass.Instance.getPointerIdsByType(ScreenParent.getLocationId(),
			PacketCompassPointer.Type.LOCATION);
		List<GameObject> compassArrows = new List<GameObject>();
		// With four transitions on G480, the first three fill the left column at 25, -10 and -45.
		// The fourth goes to the right column at 25, and the method returns once the counter
		// reaches the count.
		for (int pivotCounter = 0; pivotCounter < pivots.Length; pivotCounter++)
		{
			for (int locationTransitionYCounter = 0; locationTransitionYCounter < locationTransitionY.Length;
				 locationTransitionYCounter++)
			{
				if (transitionCounter >= transitions.Count)
				{
					return compassArrows;
				}
				UIPanel uipanel = ScreenUtils.addPanel(panel.gameObject, "locationButton", 0);
				uipanel.depth = 3;
				panels.Add(uipanel);
				int locationId = transitions[transitionCounter];
				Location localLocationTo = LocationManager.Instance.getLocation(locationId);
				string spriteName;
				// The battle arrow is used only when the destination has robbery enabled and the
				// clan manager's Id is nonzero.
				if (localLocationTo.RobberyEnabled && ClanManager.Instance.Id != 0)
				{
					spriteName = "a1_arrow-battle";
				}
				else
				{
					spriteName = "a1_arrow";
				}
				ImageButton2Control imageButtonControl = ScreenUtils.addImageButton2Sprite(uipanel.gameObject,
					 "button-location-" + locationTransitionYCounter, spriteName, "a1_arrow-selected", pivots[pivotCounter],
					 null, locationButtonStyle, localLocationTo.Name, false, UIWidget.Pivot.Center, Vector3.zero, lineWidth,
					 pivotCounter == 1);
				imageButtonControl.label.maxLineCount = 2;
				imageButtonControl.panel = uipanel;
				ScreenUtils.setPosition(imageButtonControl.gameObject, pivots[pivotCounter],
					new Vector3(0f, locationTransitionY[locationTransitionYCounter]) * LocationSizeSetup.Instance.pixelSize);
				// A destination is clickable when its minimum level is at or below the user's
				// level, and the location with Id 0 always is. Clicking Id 0 opens the
				// registration screen instead of a location.
				if (localLocationTo.MinLevel <= UserState.Instance.Level || localLocationTo.Id == 0)
				{
					imageButtonControl.button.addClickEvent(delegate()
					{
						if (localLocationTo.Id == 0)
						{
							ScreenRegistrationAfterTraining.Instance.show(screenManager);
							return;
						}
						// A loaded location is set and shown after the screen darkens. Otherwise
						// its id is recorded as requested and the darkening call, passed true,
						// only sets the location.
						if (ScreenLocation.Instance.isLocationLoaded(localLocationTo.Id))
						{
							Debug.Log("show location loaded: " + localLocationTo.Id);
							ScreenParent.screenDarkAction(screenManager, delegate()
							{
								ScreenParent.setLocation(localLocationTo);
								ScreenLocation.Instance.show(screenManager);
							});
							return;
						}
						Debug.Log("show location !loaded: " + localLocationTo.Id);
						ScreenLocation.Instance.setRequestedLocationId(localLocationTo.Id);
						ScreenParent.screenDarkAction(screenManager, delegate()
						{
							ScreenParent.setLocation(localLocationTo);
						}, true);
					});
				}
				else
				{
					uipanel.alpha = 0.5f;
					imageButtonControl.collider.enabled = false;
				}
				// The arrow preset matches the column, so the arrow points toward the button's
				// outer edge.
				if (locationIds.Contains(localLocationTo.Id))
				{
					GameObject arrow;
					if (pivotCounter == 1)
					{
						arrow = CompassArrow.RIGHT_LOCATION.point(imageButtonControl.gameObject, imageButtonControl.sprite.gameObject);
					}
					else
					{
						arrow = CompassArrow.LEFT_LOCATION.point(imageButtonControl.gameObject, imageButtonControl.sprite.gameObject);
					}
					compassArrows.Add(arrow);
				}
				transitionCounter++;
				// Stops right after the last transition, so no empty panel is created for the next
				// slot.
				if (transitionCounter == transitions.Count)
				{
					return compassArrows;
				}
			}
		}
		return compassArrows;
	}
}
