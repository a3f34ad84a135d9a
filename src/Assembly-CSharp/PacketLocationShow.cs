using UnityEngine;

/// <summary>
/// Обработка изменения локации с помощью компаса.
/// </summary>
public class PacketLocationShow : Packet {
	
	public int locationId;
		
	public PacketLocationShow() {
	}

	/// <summary>
	/// Unlike PacketLocationEnter, this sets the location but never opens a screen.
	/// </summary>
	public override void doJob(PacketContext context) {
		Location data = LocationManager.Instance.getLocation(locationId);
		ScreenParent.setLocation(data);
	}
}
