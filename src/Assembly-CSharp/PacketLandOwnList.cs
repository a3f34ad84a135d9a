using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Список объектов недвижимости, принадлежащие текущему клиенту.
/// </summary>
public class PacketLandOwnList : Packet {
	
	/// <summary>
	/// Собственность клиента.
	/// </summary>
	public List<PacketLandOwn> list;
	
	public PacketLandOwnList() {
	}
		
	/// <summary>
	/// A null list leaves the known lands untouched, but an empty list clears them all.
	/// </summary>
	public override void doJob(PacketContext context) {
		if (list != null) {
			// Clearing first makes the packet a full replacement of the client's land set, not a
			// merge.
			ClanManager.Instance.Lands.Clear();
			foreach (PacketLandOwn i in list) {
				ClanManager.Instance.addLand(i);
			}
		}
	}
}
