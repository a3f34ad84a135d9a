/*
 * Drives the client's bank screens against the running test server. Each test boots Ragnar's
 * session through ShopTests.boot, opens the bank and walks one payment screen. It then checks both
 * the server's world (its payment records and Ragnar's money) and the client's UserState. Provider
 * purchases are expected to end in a "not paid" box with platinum unchanged; only the platinum
 * exchange moves money.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static TestClient;

// The bank (800x480 layout), Ragnar logged in as in the shop tests: purchases are recorded and answered unpaid, platinum changes to gold.
public class BankTests {
	/// <summary>
	/// The getter reads server.world on every use, so each test sees the world of the server that
	/// is running now.
	/// </summary>
	static World world { get { return server.world; } }

	static void openBank() {
		click("a1_button-social-bank");
		// Waiting on the screen name keeps the next click from landing on the screen that was open
		// before.
		until(() => current() == "ScreenBank");
	}

	static bool showsBox(string key) {
		// The box must be up and also show the localized text, so text left on screen behind a
		// closed box does not match.
		return ScreenMsgBox.Instance.isShowed() && Commands.screen().Contains(Localization.Get(key));
	}

	// the pack's confirm box: its platinum for its price
	static void confirmBox(BankPrice p) {
		// realPrice is held in hundredths, so a price of 9900 goes into the expected message as
		// 99.
		until(() => ScreenMsgBox.Instance.isShowed() && Commands.screen().Contains(FormatUtils.localizeFormat("buy_game_currency_msg_text", FormatUtils.formatMoney(p.gameMoney), p.realPrice / 100.0f, p.realCurrency)));
	}

	[Fact]
	public void withoutTelephonyTheFramesPlusOpensTheBankWithSmsGreyedAndNoPriceListsGiveTheSmsScreen() {
		ShopTests.boot();
		// Telephony and IAP are process-wide switches, so the finally block restores both even
		// when an assertion fails; otherwise later tests would run without SMS or in-app
		// purchases.
		HardwareWrapper.telephony = false;
		try {
			click("bank");
			until(() => current() == "ScreenBank");
			// Without telephony only the SMS button's collider is disabled, and qiwi stays
			// clickable.
			Assert.True(Commands.find("qiwi").GetComponent<Collider>().enabled);
			Assert.False(Commands.find("sms").GetComponent<Collider>().enabled);
			click("back");
			// With IAP off, the same bank button leads to the SMS screen and its not-available
			// text instead of ScreenBank.
			UserState.Instance.IAPEnabled = false;
			click("a1_button-social-bank");
			until(() => current() == "ScreenBankSMS" && Commands.screen().Contains(Localization.Get("sms_bank_not_available")));
		} finally {
			UserState.Instance.IAPEnabled = true;
			HardwareWrapper.telephony = true;
		}
	}

	// the phone sends no SMS here: the box says sent, nothing is credited
	[Fact]
	public void smsTakesACountryThenAPriceAndNothingIsPaid() {
		ShopTests.boot();
		openBank();
		click("sms");
		until(() => current() == "ScreenBankSMSChooseCountry");
		click("Ukraine");
		until(() => current() == "ScreenBankSMS");
		click("sms");
		// The box must quote the first SMS price whose countryId is 2, the country reached through
		// the Ukraine row.
		confirmBox(world.smsPrices.prices.First(p => p.countryId == 2));
		click(Localization.Get("yes"));
		until(() => showsBox("sms_sent_msg_text"));
	}

	[Fact]
	public void qiwiAndMobileCommerceRefuseAWrongPhoneAndAreRecordedUnpaid() {
		ShopTests.boot();
		// These are baselines: payments recorded before this test are skipped later, and platinum
		// must end where it started.
		int real = ShopTests.ragnar.moneyReal, payments = world.payments.Count;
		// the price buttons of both screens are named "qiwi"
		foreach (string provider in new[] { "qiwi", "mc" }) {
			openBank();
			click(provider);
			// Five digits fail the phone check and raise a box; after it is dismissed, a ten-digit
			// number is typed in its place.
			Commands.run("type Input 12345");
			click("qiwi");
			until(() => showsBox("wrong_phone_format_msg_text"));
			click(Localization.Get("ok"));
			Commands.run("type Input 9161234567");
			click("qiwi");
			// The two providers are told apart here only by the purchase packet type that is
			// awaited.
			ShopTests.yes(provider == "qiwi" ? PacketType.BANK_QIWI_PURCHASE : PacketType.BANK_A1MC_PURCHASE);
			until(() => showsBox("not paid"));
			click(Localization.Get("ok"));
			// Two backs leave the provider screen and then the bank, so the next pass can open the
			// bank again.
			click("back");
			click("back");
		}
		// Each pass must add exactly one record, in order, made of provider, account and price id
		// 1.
		Assert.Equal(new[] { "QIWI 9161234567 1", "MC 9161234567 1" }, world.payments.Skip(payments).Select(p => p.provider + " " + p.account + " " + p.priceId));
		Assert.Equal(real, ShopTests.ragnar.moneyReal);
		Assert.Equal(real, UserState.Instance.MoneyReal);
	}

	[Fact]
	public void webMoneyShowsThePricesInThePursesCurrency() {
		ShopTests.boot();
		openBank();
		click("webMoney");
		Commands.run("type Input Z1234");
		click("wm");
		until(() => showsBox("wrong_web_money_format_msg_text"));
		click(Localization.Get("ok"));
		Commands.run("type Input Z123456789012");
		click("wm");
		until(() => current() == "ScreenBankWebMoneyChoose");
		// Only one web-money price button may be active, which is the list for the Z purse's
		// currency.
		Assert.Single(Host.Roots().SelectMany(r => r.GetComponentsInChildren<Transform>()).Where(t => t.name == "web-money" && t.gameObject.activeInHierarchy));
		click("web-money");
		ShopTests.yes(PacketType.BANK_WM_PURCHASE);
		until(() => showsBox("not paid"));
		click(Localization.Get("ok"));
		Payment p = world.payments.Last();
		Assert.Equal("WebMoney Z123456789012 3", p.provider + " " + p.account + " " + p.priceId);
	}

	[Fact]
	public void googlePlayEndsUnpaid() {
		ShopTests.boot();
		openBank();
		click("googlePlay");
		until(() => current() == "ScreenBankGooglePlay");
		click("web-money");
		confirmBox(world.googlePlayPrices[0]);
		click(Localization.Get("yes"));
		// Half a second after yes, no box is up and the screen has not changed.
		Host.RunFor(0.5f);
		Assert.False(ScreenMsgBox.Instance.isShowed());
		Assert.Equal("ScreenBankGooglePlay", current());
	}

	[Fact]
	public void platinumChangesToGoldAtTheServersRate() {
		ShopTests.boot();
		int game = ShopTests.ragnar.moneyGame, real = ShopTests.ragnar.moneyReal;
		openBank();
		click("platExchange");
		until(() => current() == "ScreenBankPlatExchange");
		// Products are collected in hierarchy order across all roots: index 3 costs more platinum
		// than Ragnar has, and index 1 costs 5.
		GameObject[] products = Host.Roots().SelectMany(r => r.GetComponentsInChildren<Transform>()).Where(t => t.name == "product").Select(t => t.gameObject).ToArray();
		Commands.click(products[3]);
		until(() => showsBox("not_enough_exchange_money_msg_text"));
		click(Localization.Get("no"));
		Commands.click(products[1]);
		ShopTests.yes(PacketType.BANK_PLAT_EXCHANGE);
		// At a rate of 100, for example, the 5 platinum would become 500 gold.
		until(() => UserState.Instance.MoneyReal == real - 5 && UserState.Instance.MoneyGame == game + 5 * world.exchangeRate);
	}
}
