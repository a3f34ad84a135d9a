/*
 * Carries another clan's summary and member list; doJob hands the whole packet to the other-clan
 * screen.
 */
using System.Collections.Generic;
public class PacketClanInfo : Packet {
	public int id;
    public long place;
    public int race;
	public string name;
	public int ratio;
	public int totem;
	public List<PacketClanUser> list;	
	
	public override void doJob(PacketContext context) {
        ScreenClanAnother.Instance.setClan(this);
	}
}
