// Stand-in for the game server's bank: price lists of the payment providers and the purchase requests they got (none is paid).
using System.Collections.Generic;

public class Payment {
	public long heroId;
	public string provider, account;
	public int priceId;
}

public partial class World {
	public readonly List<Payment> payments = new List<Payment>();
	public readonly List<PacketBankQiwiPrice> qiwiPrices = new List<PacketBankQiwiPrice> {
		new PacketBankQiwiPrice { id = 1, realCurrency = BankPrice.CURRENCY_RUR, realPrice = 5000, gameMoney = 26 },
		new PacketBankQiwiPrice { id = 2, realCurrency = BankPrice.CURRENCY_RUR, realPrice = 10000, gameMoney = 54 } };
	public readonly List<PacketBankMCPrice> mcPrices = new List<PacketBankMCPrice> {
		new PacketBankMCPrice { id = 1, realCurrency = BankPrice.CURRENCY_RUR, realPrice = 5000, gameMoney = 26 },
		new PacketBankMCPrice { id = 2, realCurrency = BankPrice.CURRENCY_RUR, realPrice = 25000, gameMoney = 136 } };
	public readonly List<PacketBankWebMoneyPrice> webMoneyPrices = new List<PacketBankWebMoneyPrice> {
		new PacketBankWebMoneyPrice { id = 1, realCurrency = BankPrice.CURRENCY_RUR, realPrice = 5000, gameMoney = 26 },
		new PacketBankWebMoneyPrice { id = 2, realCurrency = BankPrice.CURRENCY_RUR, realPrice = 10000, gameMoney = 54 },
		new PacketBankWebMoneyPrice { id = 3, realCurrency = BankPrice.CURRENCY_USD, realPrice = 200, gameMoney = 26 } };
	public readonly PacketBankSmsPriceList smsPrices = new PacketBankSmsPriceList { country = -1,
		countryName = new Dictionary<string, string> { { "1", "Russia" }, { "2", "Ukraine" } },
		prices = new List<PacketBankSmsPrice> {
			new PacketBankSmsPrice { countryId = 1, smsNumber = "7132", smsText = "PLAT 1", realCurrency = BankPrice.CURRENCY_RUR, realPrice = 3000, gameMoney = 10 },
			new PacketBankSmsPrice { countryId = 2, smsNumber = "4161", smsText = "PLAT 1", realCurrency = BankPrice.CURRENCY_UAH, realPrice = 1000, gameMoney = 10 } } };
	public readonly List<PacketBankGooglePlayPrice> googlePlayPrices = new List<PacketBankGooglePlayPrice> {
		new PacketBankGooglePlayPrice { productId = "s_pp", productName = "S Platinum pack", realCurrency = BankPrice.CURRENCY_USD, realPrice = 100, gameMoney = 26 },
		new PacketBankGooglePlayPrice { productId = "m_pp", productName = "M Platinum pack", realCurrency = BankPrice.CURRENCY_USD, realPrice = 200, gameMoney = 54 } };
}
