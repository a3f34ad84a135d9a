/// <summary>
/// Sets the fight screen's timer, and does nothing when ScreenFight.Instance is null.
/// </summary>
public class PacketFightTimer : Packet {
    public int time;
    public override void doJob(PacketContext context) {
        if (ScreenFight.Instance != null) {
            ScreenFight.Instance.setTime(time);
        }
    }
}
