using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Пакет для передачи информации о связанных с текущей локацией локациях.
/// </summary>
public class PacketLocationTransitions : Packet {
	
	public int locationId;
	public List<int> transitions;
	
	public PacketLocationTransitions() {
	}
	
	/// <summary>
	/// The transitions are stored first, so a refresh reads the new data.
	/// </summary>
	public override void doJob(PacketContext context) {
		LocationManager.Instance.setLocationTransitions(locationId, transitions);
		// Transitions of other locations are stored silently, with no screen refresh.
		if (locationId == ScreenParent.getLocationId()) {
			// refresh location if needed:
			ScreenManager.Instance.refreshIfCurrent(ScreenLocation.Instance);
		}
	}
}
