/*
 * Adds the listed user ids to UserState's friends.
 */
using System.Collections.Generic;
public class PacketFriendAdd : Packet {
    public List<long> listUserId;    
    public override void doJob(PacketContext context) {
        UserState.Instance.addFriends(listUserId);
    }
}
