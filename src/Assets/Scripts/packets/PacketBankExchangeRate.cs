/*
 * Passes the received rate to BuyManager and to the exchange screen, together with the items
 * array.
 */
using UnityEngine;

public class PacketBankExchangeRate : Packet {
	public int rate;
	public int[] items;

	public override void doJob(PacketContext context) {
		BuyManager.Instance.ExchangeRate = rate;
		ScreenBankPlatExchange.Instance.ExchangeRate = rate;
		ScreenBankPlatExchange.Instance.Packets = items;
	}
}
