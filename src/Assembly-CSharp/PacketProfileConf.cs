/*
 * Applies four profile option values to UserState, then turns on the network manager's
 * block-processing flag and starts a local resource check.
 */
using UnityEngine;

public class PacketProfileConf : Packet {
	public int hunter;
	public int invite;
	public int message;
	public int messagePush;
	
	public PacketProfileConf() {
	}
	
	public PacketProfileConf(int hunter, int invite, int message, int messagePush) {
		this.hunter = hunter;
		this.invite = invite;
		this.message = message;
		this.messagePush = messagePush;
	}

	/// <summary>
	/// Each int is cast straight to its enum, so a value with no named member is stored as it is.
	/// </summary>
	public override void doJob(PacketContext context) {
		UserState state = UserState.Instance;
		state.HunterHelpOptionFlag = (UserState.HunterHelpOption) hunter;
		state.FriendshipOptionFlag = (UserState.FriendshipOption) invite;
		state.MessageOptionFlag = (UserState.MessageOption) message;
		state.MessagePushOptionFlag = (UserState.MessagePushOption) messagePush;
		
		// The flag is set before CheckResourcesLocal starts, and the check runs at the character's
		// current level.
		NetworkManagerAsync.instance.setBlockProcessing(true);
		
		new CheckResourcesLocal(CharacterState.Instance.level).Start();
	}
}
