/*
 * Carries a message box id and the id of the pressed button. Its doJob does nothing when it runs.
 */
using UnityEngine;

public class PacketMsgBoxAction : Packet {
	public int msgBoxId;
	public int buttonId;
	
	public PacketMsgBoxAction(int msgBoxId, int buttonId) {
		this.msgBoxId = msgBoxId;
		this.buttonId = buttonId;
	}
	
	public override void doJob(PacketContext context) {
	}
}
