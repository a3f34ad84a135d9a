/// <summary>
/// Passes path to the context's showLevel.
/// </summary>
public class PacketInitOk : Packet {
	public string path;
	public override void doJob(PacketContext context) {
        context.showLevel(path);
	}
}
