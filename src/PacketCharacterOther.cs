/*
 * Carries another player's profile, fight counts, worn items, clan data and invite flags. doJob
 * hands the whole packet to the user character screen, which reads the fields it needs.
 */
using System.Collections.Generic;
public class PacketCharacterOther : Packet {
	public long userId;
	public string name;
	public int race;
	public int voitesP;
	public int voitesM;
	public int fightMonsterW;
	public int fightMonsterF;
	public int fightPlayerW;
	public int fightPlayerF;
	public Dictionary<string, ColoredLabel> weared;
	public int level;
	public string ration;
	public string reputation;
	public bool invite;
    public bool cancelInvite;
	public int clanId;
	public string clanName;
	public string clanStatus;
	public bool canClanKick;
    public override void doJob(PacketContext context) {
        ScreenUserCharacter.Instance.setCharacterInfo(this);
    }
}
