/// <summary>
/// Copies the received character stats into the shared CharacterState in two calls. First, setInfo
/// takes level, capacity, race name, ratio, reputation, experience, tournament, the win counts,
/// age, the seven bonus values and failCounter, in that positional order. Then setEndurance takes
/// the current endurance, its maximum and its time. Because setInfo's arguments are positional,
/// adding or reordering a field here means matching the argument order of the call.
/// </summary>
public class PacketCharacterInfo : Packet {
	public int level;
	public int capacity;
	public string racename;
	public string ratio;
	public string reputation;
	public string experience;
	
	public int endurance;
	public int enduranceMax;
	public long enduranceTime;

	public string tournament;
	public string winbot;
	public string winplayer;
	public string age;
	
	public int bonus_attack;
	public int bonus_loss;
	public int bonus_block;
	public int bonus_crit;
	public int bonus_protection;
	public int bonus_absorbent;
	public int bonus_hitmax;
	public int failCounter;

	public int hitmaxVal;
	public int hitmaxMax;
	public int lossVal;
	public int lossMax;
	public int attackVal;
	public int attackMax; 
	public int absorbentVal;
	public int absorbentMax;
	public int protectionVal;
	public int protectionMax;
	public int critVal;
	public int critMax; 
	public int blockVal;
	public int blockMax;

	public override void doJob(PacketContext context) {
		CharacterState.Instance.setInfo(level, capacity, racename, ratio, reputation, experience, tournament, winbot, winplayer, age,
			bonus_attack, bonus_loss, bonus_block, bonus_crit, bonus_protection, bonus_absorbent, bonus_hitmax, failCounter);
		CharacterState.Instance.setEndurance(endurance, enduranceMax, enduranceTime);
	}
}
