/*
 * Adds the listed user ids to UserState's friend invites.
 */
using System.Collections.Generic;
public class PacketFriendInviteAdd : Packet {
    public List<long> listUserId;
    public override void doJob(PacketContext context) {
        UserState.Instance.addInviteFriends(listUserId);
    }
}
