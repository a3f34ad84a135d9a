/*
 * Gives the received prices to the MC bank screen and marks in-app purchases as enabled in
 * UserState. createTestPrices builds a fixed sample list.
 */
using System.Collections.Generic;

public class PacketBankMCPriceList : Packet {
	public List<PacketBankMCPrice> prices;

	public override void doJob(PacketContext context) {
		ScreenBankMC.Instance.setPrices(prices);
		UserState.Instance.IAPEnabled = true;
	}

	/// <summary>
	/// Returns eight RUR entries with ids 1 to 8. Both realPrice (5000 up to 1000000) and gameMoney
	/// (26 up to 8000) rise with id. A new list is built on every call.
	/// </summary>
	public static List<PacketBankMCPrice> createTestPrices() {
		List<PacketBankMCPrice> prices = new List<PacketBankMCPrice>();
		prices.Add(new PacketBankMCPrice{id = 1, realCurrency = BankPrice.CURRENCY_RUR, realPrice = 5000, gameMoney = 26});
		prices.Add(new PacketBankMCPrice{id = 2, realCurrency = BankPrice.CURRENCY_RUR, realPrice = 10000, gameMoney = 54});
		prices.Add(new PacketBankMCPrice{id = 3, realCurrency = BankPrice.CURRENCY_RUR, realPrice = 25000, gameMoney = 136});
		prices.Add(new PacketBankMCPrice{id = 4, realCurrency = BankPrice.CURRENCY_RUR, realPrice = 50000, gameMoney = 280});
		prices.Add(new PacketBankMCPrice{id = 5, realCurrency = BankPrice.CURRENCY_RUR, realPrice = 100000, gameMoney = 570});
		prices.Add(new PacketBankMCPrice{id = 6, realCurrency = BankPrice.CURRENCY_RUR, realPrice = 200000, gameMoney = 1200});
		prices.Add(new PacketBankMCPrice{id = 7, realCurrency = BankPrice.CURRENCY_RUR, realPrice = 500000, gameMoney = 3400});
		prices.Add(new PacketBankMCPrice{id = 8, realCurrency = BankPrice.CURRENCY_RUR, realPrice = 1000000, gameMoney = 8000});
		return prices;
	}
}
