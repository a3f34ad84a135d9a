/// <summary>
/// Passes the reason a clan robbery was cancelled, either no opponents or opponent fled, to the
/// robbery screen.
/// </summary>
public class PacketClanRobberyCancel : Packet {
    public enum State {
        NO_OPPONENTS = 1,
        OPPONENT_FLED = 2
    }
    public State state;
    public override void doJob(PacketContext context) {
        ScreenClanRobbery.Instance.ambushServerCancel(state);
    }
}
