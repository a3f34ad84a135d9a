/*
 * Buys, sells, wears and repairs things as Ragnar through the shop and character screens, and
 * checks the client's state against the class's server world. Tests first set things up on the
 * server world, such as stock, bag capacity or given things, and then boot, which relogs so the
 * client learns them. Money and thing counts are read from the server before the action and
 * compared with the client's after it. Values a test changes for its own case are put back in
 * finally blocks, since every test of the class shares one server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestClient;

// Shop and character (800x480 layout): Ragnar buys, wears, sells and repairs through the client against the server stand-in.
public class ShopTests {
	// (re)login as Ragnar in the Farmstead; the hub brings the things the test has set on the server
	// (the first test of a class starts the program afresh against the class's server)
	internal static void boot() {
		// Set on the server before the login, so the hub is location 10, whose shop the tests read
		// as getShop(10).
		ragnar.locationId = 10;
		// When a restart is needed, it counts as done once the account manager exists and a HELLO
		// went out, rather than on reaching the Start scene.
		Assert.True(TestClient.startOnce(() => AccountManager.Instance != null && count(PacketType.HELLO) > 0));
		// Counted before the relogin, so the loop waits for a LOCATION_ENTER sent by this login
		// and not by an earlier one.
		int enters = count(PacketType.LOCATION_ENTER);
		relogin(new Account { Login = "ragnar", Password = "secret", Name = "Ragnar", Level = 3, Race = 1 });
		// boxes on screen are answered and the daily bonus left, as a user does (Escape could answer a box left over from
		// an earlier start); a download of the level's resources runs to its end
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		// Loops until every part holds at once: the hub is shown, with no system box, no pending
		// query, no lock or fade, and a new LOCATION_ENTER.
		while (!(Application.loadedLevelName == "Location" && current() == "ScreenLocation" && Commands.find("PanelMsgBox/SystemPanel") == null
				&& NetworkManagerAsync.instance.getQueryLength() == 0 && !ScreenParent.isLocked() && !ScreenParent.darkInProgress() && count(PacketType.LOCATION_ENTER) > enters)) {
			Assert.True(clock.Elapsed.TotalSeconds < 120, Commands.screen());
			if (Application.loadedLevelName == "Location" && current() != null) {
				GameObject box = Commands.find("PanelMsgBox/SystemPanel") == null ? null
					: Commands.find("SystemPanel/buttonRight") ?? Commands.find("SystemPanel/buttonLeft") ?? Commands.find("SystemPanel/button");
				if (box != null) Commands.click(box);
				else if (current() != "ScreenLocation" && Commands.find("back") != null) Commands.click(Commands.find("back"));
			}
			Host.RunFor(0.5f);
		}
		Host.RunFor(0.5f); // the answer to the hub's LOCATION_ENTER shows the hub again
	}

	internal static Hero ragnar {
		get { return server.world.find("ragnar").hero; }
	}

	// answers the message box with yes and waits for the request it sends
	internal static void yes(PacketType request) {
		until(() => ScreenMsgBox.Instance.isShowed());
		// Counted just before the yes, so the wait needs the request that this answer sends.
		int n = count(request);
		click(Localization.Get("yes"));
		until(() => count(request) > n);
		Host.RunFor(0.5f);
	}

	// the shop keeps its last tab (buy or sell) between visits
	static void openShop(string buyOrSell) {
		click("a1_button-social-shop");
		until(() => current() == "ScreenShop2");
		// Clicks the tab only when its toggle is off, so the call works whichever tab the shop
		// kept.
		if (!Commands.find(buyOrSell).GetComponent<UIToggle>().value) click(buyOrSell);
	}

	static void openShopTab(string tab) {
		// Categories are opened from the tab-belt tab, the one the buy tests use.
		openShop("tab-belt");
		click(Localization.Get(tab));
		until(() => current() == "ScreenCharacter2Thing");
	}

	// a worn sword on the server (an earlier test may have sold it); the client learns it at the next boot
	static void wornSword() {
		List<long> worn = server.world.wornOf(ragnar);
		// Gives and wears a new sword only when no type 101 thing is in the worn list, so repeated
		// calls add none.
		if (!bag(101).Any(t => worn.Contains(t.thingId))) worn.Add(server.world.giveThing(ragnar, 101).thingId);
	}

	static List<PacketThing> bag(int typeId) {
		return server.world.thingsOf(ragnar).Where(t => t.typeId == typeId).ToList();
	}

	[Fact]
	public void openShopShowsTabsByThingTypeAndNoShopGreysTheButton() {
		boot();
		openShop("tab-belt");
		Assert.Equal("a1_ch_slot-button2", Commands.find(Localization.Get("Weapon")).GetComponent<UISprite>().spriteName);
		Assert.Equal("a1_ch_slot-button4", Commands.find(Localization.Get("Legs")).GetComponent<UISprite>().spriteName);
		click("back");
		click("Swamp");
		until(() => Commands.find("label-location-name") != null && Commands.find("label-location-name").GetComponent<UILabel>().text == "Swamp");
		// In the Swamp the shop button's red channel must equal the disabled colour's, and
		// clicking it must keep the hub.
		Color grey = Commands.find("a1_button-social-shop/Sprite").GetComponent<UISprite>().color;
		Assert.Equal(ScreenUtils.DISABLE_COLOR.r, grey.r);
		click("a1_button-social-shop");
		Assert.Equal("ScreenLocation", current());
	}

	[Fact]
	public void buyPaysAndTheLastOneLeavesTheShop() {
		boot();
		int money = ragnar.moneyGame, helmets = bag(104).Count;
		openShopTab("Helmets");
		click(Localization.Get("Buy"));
		until(() => ScreenMsgBox.Instance.isShowed());
		// The box must name the Iron helmet and show 45 as FormatUtils formats money; the later
		// wait then expects the money to drop by 45.
		Assert.Matches("msg \".*Iron helmet.*" + FormatUtils.formatMoney(0, 45), Commands.screen());
		yes(PacketType.THING_BUY);
		until(() => UserState.Instance.MoneyGame == money - 45 && CharacterState.Instance.getThingAllByUsesType(PacketThingType.UsesType.HELMET).Count == helmets + 1);
		Assert.Empty(ShopManager.Instance.getShop(10).get(Shop.Tab.HELMET));
		// the limited helmet, bought out, is locked where it was offered
		until(() => shows("sprite:a1_ch_slot-lock"));
	}

	// Olaf buys the last limited helmet while Ragnar's shop shows it: Ragnar's shop drops it, and his buy is refused with its reason and his money back
	[Fact]
	public void aLimitedThingBoughtOutByAnotherPlayerIsRefused() {
		// One helmet is in stock before the boot, so the shop offers it; finally sets it back to 1
		// for later tests.
		server.world.stock[(10, 104)] = 1;
		try {
			boot();
			int money = ragnar.moneyGame, helmets = CharacterState.Instance.getThingAllByUsesType(PacketThingType.UsesType.HELMET).Count;
			openShopTab("Helmets");
			using (Player olaf = new Player("olaf")) {
				// Olaf's buy through his own link must empty the helmet tab of Ragnar's client
				// before Ragnar buys.
				olaf.send(new PacketThingBuy(10, 104, 1, false));
				until(() => ShopManager.Instance.getShop(10).get(Shop.Tab.HELMET).Count == 0);
			}
			click(Localization.Get("Buy"));
			yes(PacketType.THING_BUY);
			click(Localization.Get("ok"));
			until(() => shows("msg \"Iron helmet is sold out.\""));
			click("SystemPanel/button");
			// After the refusal box is closed, the money must equal what it was before the buy.
			until(() => !ScreenMsgBox.Instance.isShowed() && UserState.Instance.MoneyGame == money);
			Assert.Equal(helmets, CharacterState.Instance.getThingAllByUsesType(PacketThingType.UsesType.HELMET).Count);
		} finally {
			server.world.stock[(10, 104)] = 1;
		}
	}

	[Fact]
	public void notEnoughMoneyOffersTheBankAndAFullBagWarns() {
		int real = ragnar.moneyReal;
		boot();
		// rings are bought until the platinum runs out
		openShopTab("Amulets_and_Rings");
		for (int i = 0; i < 5 && UserState.Instance.MoneyReal > 0; i++) {
			click(Localization.Get("Buy"));
			yes(PacketType.THING_BUY);
			click(Localization.Get("ok"));
		}
		// The buys counted here must not grow: neither the bank offer nor the full-bag warning may
		// send THING_BUY.
		int buys = count(PacketType.THING_BUY);
		click(Localization.Get("Buy"));
		until(() => Commands.screen().Contains(Localization.Get("not_enough_money_msg_text")));
		click(Localization.Get("yes"));
		until(() => current() != null && current().StartsWith("ScreenBank"));
		// A capacity equal to the present thing count fills the bag; the second boot lets the
		// client learn it.
		server.world.bagCapacity = server.world.thingsOf(ragnar).Count;
		try {
			boot();
			openShopTab("Weapon");
			click(Localization.Get("Buy"));
			until(() => Commands.screen().Contains(Localization.Get("not_enough_space_msg_text")));
			// Yes on the full-bag warning goes back to the thing screen without buying.
			click(Localization.Get("yes"));
			until(() => !ScreenMsgBox.Instance.isShowed() && current() == "ScreenCharacter2Thing");
		} finally {
			server.world.bagCapacity = 20;
			ragnar.moneyReal = real;
		}
		Assert.Equal(buys, count(PacketType.THING_BUY));
	}

	[Fact]
	public void buyAndWearPutsTheShieldOnTheModel() {
		boot();
		openShopTab("Shield");
		click(Localization.Get("Buy_and_wear"));
		yes(PacketType.THING_BUY);
		PacketThing shield = bag(102).Last();
		until(() => CharacterState.Instance.getWearedIds().Contains(shield.thingId));
		Assert.Equal(4, CharacterState.Instance.getArmourState()[5]);
	}

	[Fact]
	public void sellGivesTheThingBackForHalfThePrice() {
		Hero h = ragnar;
		server.world.giveThing(h, 101);
		boot();
		int money = ragnar.moneyGame, swords = bag(101).Count;
		openShop("tab-info");
		click(Localization.Get("Weapon"));
		until(() => current() == "ScreenCharacter2Thing");
		click(Localization.Get("Sell"));
		yes(PacketType.THING_SELL);
		// The sword must leave the client's weapons and add 20 to its money.
		until(() => CharacterState.Instance.getThingAllByUsesType(PacketThingType.UsesType.WEAPON).Count == swords - 1 && UserState.Instance.MoneyGame == money + 20);
	}

	[Fact]
	public void repairChargesAndRestoresDurability() {
		boot();
		PacketThing helmet = bag(104).First();
		// The cost comes from the server's own repair price, taken before the repair is paid.
		int money = ragnar.moneyGame, cost = server.world.repairCost(helmet);
		click("a1_button-social-character");
		until(() => current() == "ScreenCharacter2");
		click("buttonRepair");
		// The repair screen must show durability 1 of 20 before the repair and 20 of 20 after it.
		until(() => current() == "ScreenCharacter2Thing" && Commands.screen().Contains("\"1 / 20\""));
		click(Localization.Get("repair"));
		yes(PacketType.THING_REPAIR);
		Assert.Equal(money - cost, UserState.Instance.MoneyGame);
		Assert.Contains("20 / 20", Commands.screen());
	}

	[Fact]
	public void wearAPotionInTheSecondBeltSlotAndTakeOffTheSword() {
		boot();
		PacketThing pot = server.world.giveThing(ragnar, 105);
		wornSword();
		// A second boot lets the client load the potion and the sword given after the first boot.
		boot();
		click("a1_button-social-character");
		until(() => current() == "ScreenCharacter2");
		click("tab-belt");
		// The second gridInfo found across all roots is the second belt slot.
		GameObject second = Host.Roots().SelectMany(r => r.GetComponentsInChildren<Transform>()).Where(t => t.name == "gridInfo").ElementAt(1).gameObject;
		Commands.click(second);
		until(() => current() == "ScreenCharacter2Thing");
		int n = count(PacketType.THINGS_WEARED);
		click(Localization.Get("Wear"));
		until(() => count(PacketType.THINGS_WEARED) > n);
		Assert.Same(CharacterState.Instance.getThingByUsesTypeWearedArr(3072)[1], CharacterState.Instance.getThingAllByUsesType(PacketThingType.UsesType.BELT).First(t => t.thingId == pot.thingId));

		click("back");
		click("tab-inventory");
		click("Short sword");
		until(() => current() == "ScreenCharacter2Thing");
		n = count(PacketType.THINGS_WEARED);
		click(Localization.Get("Unwear"));
		until(() => count(PacketType.THINGS_WEARED) > n);
		Assert.DoesNotContain(CharacterState.Instance.getThingByUsesTypeWeared((int) PacketThingType.UsesType.WEAPON), t => t.typeId == 101);
	}

	[Fact]
	public void aThirdRingTakesOffTheFirst() {
		boot();
		int real = ragnar.moneyReal;
		openShopTab("Amulets_and_Rings");
		for (int i = 0; i < 3; i++) {
			click(Localization.Get("Buy_and_wear"));
			yes(PacketType.THING_BUY);
			click(Localization.Get("ok"));
		}
		// The two highest ring ids are the two newest rings; every worn ring entry must be
		// non-null and one of them, so the first ring was taken off.
		List<long> last = CharacterState.Instance.getThingAllByUsesType(PacketThingType.UsesType.RING).Select(t => t.thingId).OrderByDescending(id => id).Take(2).ToList();
		until(() => CharacterState.Instance.getThingByUsesTypeWearedArr(8).All(t => t != null && last.Contains(t.thingId)));
		// The three rings must cost 15 platinum in total.
		Assert.Equal(real - 15, UserState.Instance.MoneyReal);
	}

	[Fact]
	public void ownCharacterShowsInfoAndInventory() {
		wornSword();
		boot();
		click("a1_button-social-character");
		until(() => current() == "ScreenCharacter2");
		click("tab-inventory");
		until(() => Commands.screen().Contains("Short sword"));
		// The inventory must show the client's bag count over the server's bag capacity.
		Assert.Contains(CharacterState.Instance.bagCount + " / " + server.world.bagCapacity, Commands.screen());
		click("tab-info");
		until(() => Commands.screen().Contains("Human"));
	}

	[Fact]
	public void anotherPlayersCharacterAndOutfit() {
		boot();
		clickRating("Freya");
		until(() => current() == "ScreenUserCharacter" && Commands.screen().Contains("Freya"));
		click(Localization.Get("outfit"));
		until(() => current() == "ScreenUserInventory" && Commands.screen().Contains("Short sword"));
	}
}
