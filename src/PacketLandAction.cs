/*
 * Land register or unregister request; doJob does nothing on receipt.
 */
using UnityEngine;
public class PacketLandAction : Packet {
    public enum Type {
        REGISTER = 1,
        UNREGISTER = 2
    }
    public int action;
    /// <summary>
    /// Stores the Type as an int, so UNREGISTER becomes 2.
    /// </summary>
    public PacketLandAction(Type action) {
        this.action = (int)action;
    }
    public override void doJob(PacketContext context) {
    }
}
