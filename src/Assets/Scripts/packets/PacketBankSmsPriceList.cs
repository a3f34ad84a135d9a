/*
 * Gives the country name map to the country chooser and sets IAPEnabled. It then passes the
 * server's country id and the whole packet to the SMS screen.
 */
using System.Collections.Generic;

public class PacketBankSmsPriceList : Packet {
	public int country;
	public Dictionary<string, string> countryName;
	public List<PacketBankSmsPrice> prices;

	public override void doJob(PacketContext context) {
		ScreenBankSMSChooseCountry.Instance.setCountries(countryName);
		UserState.Instance.IAPEnabled = true;
		ScreenBankSMS.Instance.ServerCountryId = country;
		ScreenBankSMS.Instance.setSmsPrices(this);
	}

	/// <summary>
	/// The test packet has an empty price list and leaves country and countryName at their default
	/// values.
	/// </summary>
	public static PacketBankSmsPriceList createTestPrices() {
		PacketBankSmsPriceList paket = new PacketBankSmsPriceList();
		paket.prices = new List<PacketBankSmsPrice>();
		return paket;
	}
}
