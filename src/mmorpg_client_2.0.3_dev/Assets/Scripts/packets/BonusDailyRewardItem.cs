/// <summary>
/// Reward for one day number: money, real money, reputation and experience.
/// </summary>
public class BonusDailyRewardItem {
	public int dayNumber;
	public int money;
	public int moneyReal;
	public int reputation;
	public int experience;
}
