/*
 * Holds level, online, first, count and tournament values for a top-list request. Its doJob is
 * empty, so handling it does nothing.
 */
using UnityEngine;

public class PacketTopRequest : Packet {
	public int level;
	public bool online;
	public int first;
	public int count;
	public bool tournament;
	
	public PacketTopRequest() {
	}

	public PacketTopRequest(int level, bool online, int first, int count, bool tournament) {
		this.level = level;
		this.online = online;
		this.first = first;
		this.count = count;
		this.tournament = tournament;
	}

	public override void doJob (PacketContext context)
	{
	}
}
