/*
 * Applies a defeat to the character: durability drops, broken items go to the location screen, and
 * failCounter grows by one.
 */
using System.Collections.Generic;
public class PacketFightKilled : Packet {
    public override void doJob(PacketContext context) {
        CharacterState cs = CharacterState.Instance;
        List<PacketThing> brokenThings = cs.decreaseDurability();
        ScreenLocation.Instance.setBrokenThings(brokenThings);
        // This check runs before the increment, so only a defeat at failCounter 0 sets the
        // first-defeat flag.
        if (cs.failCounter == 0) {
            ScreenLocation.Instance.setfirstDefeat(true);
        }
        cs.failCounter++;	
    }
}
