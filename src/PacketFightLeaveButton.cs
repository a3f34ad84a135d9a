/// <summary>
/// Tells the fight screen to show its leave button.
/// </summary>
public class PacketFightLeaveButton : Packet {
    public override void doJob(PacketContext context) {
        ScreenFight.Instance.setShowLeaveButton();
    }
}
