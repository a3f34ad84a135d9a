using UnityEngine;

/// <summary>
/// Пакет содержит идентификатор некой собственности, по которой нужна информация.
/// </summary>
public class PacketLandRequest : Packet {
	
	/// <summary>
	/// Идентификатор собственности.
	/// </summary>
	public int id;
		
	/// <summary>
	/// Carries only the id of the property to look up.
	/// </summary>
	public PacketLandRequest(int id) {
		this.id = id;
	}
	
	/// <summary>
	/// Processing this packet on the client does nothing.
	/// </summary>
	public override void doJob(PacketContext context) {
	}
}
