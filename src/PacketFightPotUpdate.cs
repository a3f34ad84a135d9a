/// <summary>
/// Applies the pot value change for thingId to both CharacterState and the context's fight state
/// manager.
/// </summary>
public class PacketFightPotUpdate : Packet {
    public long thingId;
    public int val;
    public override void doJob(PacketContext context) {
        CharacterState.Instance.updatePot(thingId, val);
        context.fightStateManager.updatePot(thingId, val);
    }
}
