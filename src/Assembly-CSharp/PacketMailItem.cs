/*
 * Inserts one mail entry into the mail screen and redraws that screen only if it is the one
 * currently shown.
 */
using UnityEngine;

public class PacketMailItem : Packet {
	public long id;
	public string name;
	public int mNew;
	public int mAll;
	public long date;
	
	public PacketMailItem() {
	}
	
	public override void doJob(PacketContext context) {
		ScreenMail.Instance.insertMailItem(this);
		ScreenManager.Instance.refreshIfCurrent(ScreenMail.Instance);
	}
}
