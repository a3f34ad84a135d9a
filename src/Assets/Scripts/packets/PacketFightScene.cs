/// <summary>
/// Carries a scene id; running doJob changes nothing on the client.
/// </summary>
public class PacketFightScene : Packet {
	public int sceneId;

	public override void doJob(PacketContext context) {
	}
}
