/*
 * Friend removal by userId, built with or without the id. doJob logs the id and removes that
 * friend from UserState.
 */
using UnityEngine;
public class PacketFriendRemove : Packet {
	public long userId;
	public PacketFriendRemove() { }
	public PacketFriendRemove(long userId) {
		this.userId = userId;
	}
    public override void doJob(PacketContext context) {
        Debug.Log("PacketFriendRemove: " + userId);
        UserState.Instance.removeFriend(userId);
	}
}
