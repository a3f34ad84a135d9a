/*
 * Logs the user id and removes it from UserState's friend invites.
 */
using UnityEngine;
public class PacketFriendInviteRemove : Packet {
	public long userId;
    public override void doJob(PacketContext context) {
        Debug.Log("PacketFriendInviteRemove: " + userId);
        UserState.Instance.removeInviteFriend(userId);
	}
}
