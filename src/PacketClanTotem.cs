/*
 * Builds ClanManager's totem table from four parallel arrays, pairing element i of types, ratio,
 * cost and fee into one Totem, and replaces the whole table.
 */
using System.Collections.Generic;
public class PacketClanTotem : Packet {
	public int[] types;
	public int[] ratio;
	public int[] totemCostGold;
	public int[] totemFeeGold;	
	
	public override void doJob(PacketContext context) {
		List<ClanManager.Totem> totems = new List<ClanManager.Totem>();
		// The loop runs to types.Length, so the other three arrays need at least that many entries
		// or indexing throws.
		for (int i = 0; i < types.Length; i++) {
			ClanManager.Totem t = new ClanManager.Totem(types[i], ratio[i], totemCostGold[i], totemFeeGold[i]);
			totems.Add(t);
		}
		ClanManager.Instance.TotemsTable = totems;
	}
}
