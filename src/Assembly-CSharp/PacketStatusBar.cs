/*
 * Pushes the character's level, health, experience and money to ScreenParent. It then copies those
 * values and the text stats (reputation, rank, glory, ratio) into CharacterState and UserState.
 */
using UnityEngine;

public class PacketStatusBar : Packet {
	public int level;
	public int health;
	public int healthMax;
	public int experience;
	public int experienceMax;
	public int experienceStart;
	public int moneyReal;
	public int moneyGame;
	public string reputation;
	public string rank;
	//  слава
	public string glory;
	//  соотношение побед (wins/(loses+wins)*100)
	public string ratio;


	public PacketStatusBar() {
	}
	
	public override void doJob (PacketContext context) {
		ScreenParent.setState(level, health, healthMax, experience, experienceStart, experienceMax, moneyReal, moneyGame);
		// This compares against the old level before it is overwritten below. A stored level of 0
		// skips the event, so going from 0 to 5 sends nothing, while going from 4 to 5 sends one
		// level-up event.
		if (CharacterState.Instance.level > 0 && level > CharacterState.Instance.level) {
			HardwareWrapper.sendGAEvent("Character", "Level Up", level.ToString());
		}
		
		// update CharacterState data:
		CharacterState.Instance.level = level;
		UserState user = UserState.Instance;
		user.Level = level;
		user.Health = health;
		user.HealthMax = healthMax;
		user.Experience = experience;
		user.ExperienceMin = experienceStart;
		user.ExperienceMax = experienceMax;
		user.MoneyReal = moneyReal;
		user.MoneyGame = moneyGame;
		user.Reputation = reputation;
		user.Rank = rank;
		user.Glory = glory;
		user.Ratio = ratio;
	}
}
