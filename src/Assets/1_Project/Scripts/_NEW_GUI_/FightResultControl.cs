/// <summary>
/// Holds the fight result panel and its labels for dropped items and money.
/// </summary>
public class FightResultControl
{
	public UIPanel panel;
	public UILabel[] dropItems;
	public UILabel[] money;
}
