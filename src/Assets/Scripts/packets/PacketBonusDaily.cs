/*
 * Shows the daily bonus screen with this packet's reward items and its day.
 */
using System.Collections.Generic;
using UnityEngine;

public class PacketBonusDaily : Packet {
	public List<BonusDailyRewardItem> items;
	public int day;

	public override void doJob(PacketContext context) {
		ScreenBonus.show(this);
	}
}
