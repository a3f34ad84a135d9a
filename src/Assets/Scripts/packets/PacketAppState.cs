/// <summary>
/// Holds PAUSE, RESUME or EXIT as an int from 1 to 3; running doJob changes nothing.
/// </summary>
public class PacketAppState : Packet {
	public enum State {
		PAUSE = 1,
		RESUME,
		EXIT,
	}

	public int state;

	public PacketAppState(PacketAppState.State state) {
		this.state = (int)state;
	}

	public override void doJob(PacketContext context) {
	}
}
