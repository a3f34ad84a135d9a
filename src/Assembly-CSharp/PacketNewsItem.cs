/*
 * One news entry with an id, date, title and text. Its doJob does nothing.
 */
using UnityEngine;

public class PacketNewsItem : Packet {
	public int id;
	public long date;
	public string title;
	public string text;
	
	public PacketNewsItem() {
	}
	
	public override void doJob(PacketContext context) {
	}
}
