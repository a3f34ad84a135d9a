// Stand-in for the game server's bank requests: purchases are recorded and answered unpaid; platinum changes to gold at the world's rate.
using System.Linq;

public partial class Session {
	// the providers' price lists, sent with the hub
	private void sendBank() {
		send(new PacketBankExchangeRate { rate = world.exchangeRate, items = new[] { 1, 5, 10, 50 } });
		send(new PacketBankQiwiPriceList { prices = world.qiwiPrices });
		send(new PacketBankMCPriceList { prices = world.mcPrices });
		send(new PacketBankWebMoneyPriceList { prices = world.webMoneyPrices });
		send(world.smsPrices);
		send(new PacketBankGooglePlayPriceList { prices = world.googlePlayPrices });
	}

	private void onPacketBankQiwiPurchase(PacketBankQiwiPurchase p) {
		unpaid("QIWI", p.phoneNumber, p.priceId, world.qiwiPrices.FirstOrDefault(x => x.id == p.priceId));
	}

	private void onPacketBankMCPurchase(PacketBankMCPurchase p) {
		unpaid("MC", p.phoneNumber, p.priceId, world.mcPrices.FirstOrDefault(x => x.id == p.priceId));
	}

	private void onPacketBankWebMoneyPurchase(PacketBankWebMoneyPurchase p) {
		unpaid("WebMoney", p.purse, p.priceId, world.webMoneyPrices.FirstOrDefault(x => x.id == p.priceId));
	}

	// no billing here: the request is kept, nothing is credited, and the player is told so
	private void unpaid(string provider, string account, int priceId, BankPrice price) {
		if (this.account == null) return;
		Hero h = this.account.hero;
		world.payments.Add(new Payment { heroId = h.id, provider = provider, account = account, priceId = priceId });
		server.log("payment " + provider + " " + account + " price " + priceId + " for " + h.name + ": unpaid");
		send(new PacketMsgBox { id = -1, text = provider + ": " + (price == null ? "?" : price.gameMoney.ToString()) + " platinum not paid", buttonsIds = new[] { 1 }, buttonsLabels = new[] { Localization.Get("ok") } });
		send(statusBar(h));
	}

	private void onPacketBankPlatExchange(PacketBankPlatExchange p) {
		if (account == null) return;
		Hero h = account.hero;
		if (p.sum > 0 && p.sum <= h.moneyReal) {
			h.moneyReal -= p.sum;
			h.moneyGame += p.sum * world.exchangeRate;
		} else {
			server.log("exchange refused: " + p.sum + " for " + h.name);
		}
		send(statusBar(h));
	}
}
