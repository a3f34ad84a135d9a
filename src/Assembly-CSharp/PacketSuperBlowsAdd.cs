using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Пакет содержит информацию о списке ПУ персонажа.
/// </summary>
public class PacketSuperBlowsAdd : Packet {
	public List<int> blow;
	
	public PacketSuperBlowsAdd() {
	}

	/// <summary>
	/// Appends one blow list to the list of the last PacketSuperBlowsList.
	/// </summary>
	public override void doJob(PacketContext context) {
		UserState.Instance.Blows.Add(blow);
	}
}
