using UnityEngine;

/// <summary>
/// Пакет содержит информацию о ревизии. В том числе о программной ревизии - сборка программы приводит к обновлению данных.
/// </summary>
public class PacketRevision : Packet {
	
	public long revision;
	
	public PacketRevision() {
	}
	
	public PacketRevision(long revision) {
		this.revision = revision;
	}

	public override void doJob(PacketContext context) {
		// The context is passed through to RevisionManager.
		RevisionManager.stopDiff(revision, context);
	}
}
