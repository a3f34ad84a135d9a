/*
 * Gives the received Google Play prices to the Google Play bank screen and marks in-app purchases
 * as enabled in UserState. createTestPrices builds a fixed sample list.
 */
using System.Collections.Generic;

public class PacketBankGooglePlayPriceList : Packet {
	public List<PacketBankGooglePlayPrice> prices;

	public override void doJob(PacketContext context) {
		ScreenBankGooglePlay.Instance.setPrices(prices);
		UserState.Instance.IAPEnabled = true;
	}

	/// <summary>
	/// Returns the same five packs as the Apple sample, with gameMoney 26, 54, 136, 280 and 570,
	/// each priced in USD at realPrice 100. A new list is built on every call, so changing it
	/// affects no other caller.
	/// </summary>
	public static List<PacketBankGooglePlayPrice> createTestPrices() {
		List<PacketBankGooglePlayPrice> prices = new List<PacketBankGooglePlayPrice>();
		prices.Add(new PacketBankGooglePlayPrice{productId = "com.zalvitro.mobitva.s_pp", productName = "S Platinum pack", realCurrency = BankPrice.CURRENCY_USD, realPrice = 100, gameMoney = 26});
		prices.Add(new PacketBankGooglePlayPrice{productId = "com.zalvitro.mobitva.m_pp", productName = "M Platinum pack", realCurrency = BankPrice.CURRENCY_USD, realPrice = 100, gameMoney = 54});
		prices.Add(new PacketBankGooglePlayPrice{productId = "com.zalvitro.mobitva.l_pp", productName = "L Platinum pack", realCurrency = BankPrice.CURRENCY_USD, realPrice = 100, gameMoney = 136});
		prices.Add(new PacketBankGooglePlayPrice{productId = "com.zalvitro.mobitva.xl_pp", productName = "XL Platinum pack", realCurrency = BankPrice.CURRENCY_USD, realPrice = 100, gameMoney = 280});
		prices.Add(new PacketBankGooglePlayPrice{productId = "com.zalvitro.mobitva.xxl_pp", productName = "XXL Platinum pack", realCurrency = BankPrice.CURRENCY_USD, realPrice = 100, gameMoney = 570});
		return prices;
	}
}
