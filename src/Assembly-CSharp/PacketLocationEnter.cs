/*
 * Opens a location. doJob looks the location up, makes it the current one on ScreenParent, and
 * shows the location screen unless fight screens are active.
 */
using UnityEngine;

/// <summary>
/// Open location
/// </summary>
class PacketLocationEnter : Packet {
	public int locationId;
	
	public PacketLocationEnter() {
	}
	
	public PacketLocationEnter(int locationId) {
		this.locationId = locationId;
	}
	
	public override void doJob(PacketContext context) {
		Location data = LocationManager.Instance.getLocation(locationId);
		ScreenParent.setLocation(data);
		if (!UserState.Instance.AtFightScreens) {
			ScreenLocation.Instance.show(ScreenManager.Instance);
		}
	}
}
