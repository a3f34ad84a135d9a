// Stand-in for the game server's account requests: registration after the school, e-mail binding with a PIN, app state, resources loaded.
using System.Collections.Generic;
using System.Linq;

public partial class Session {
	// the e-mail this client last confirmed a PIN for (its accounts follow a change of e-mail before any login)
	private string confirmedEmail;

	// the my_account button's state: a pending PIN, too many wrong PINs, or none (with the bound e-mail)
	private void sendPinState() {
		PinRequest r = world.pinOf(this);
		if (r != null) send(new PacketEmailPinState { state = r.attempts >= World.PIN_ATTEMPTS ? PacketEmailPinState.State.TO_MANY_ATTEMPTS : PacketEmailPinState.State.PIN, email = r.email });
		else send(new PacketEmailPinState { state = PacketEmailPinState.State.NO_PIN, email = account == null ? null : world.emailOf(account.login) });
	}

	// the account's part of entering the hub: the PIN state and the stored options, whose arrival makes the client check its bundles for the hero's level
	private void accountHub() {
		sendPinState();
		send(profileConf());
	}

	// a school hero takes its name and leaves the school for the first town
	private void onPacketStartNewRegistration(PacketStartNewRegistration p) {
		if (account == null || !world.places[account.hero.locationId].school) return;
		string name = (p.name ?? "").Trim();
		if (name.Length == 0 || name.Length > 16 || world.nameTaken(name, account)) {
			server.log("name refused: " + name);
			send(new PacketLoginError());
			return;
		}
		account.hero.name = name;
		account.hero.locationId = world.places.Values.Where(pl => !pl.school && pl.id != 0).Min(pl => pl.id);
		if (!string.IsNullOrEmpty(p.email) && world.accountsOf(p.email).Count > 0) world.emails[account.login] = p.email;
		send(loginPacket(account, false));
		enterHub();
	}

	// binding the device's accounts to an e-mail: the PIN goes out, the accounts come back once it is confirmed;
	// the empty list comes before the PIN state, which takes the client from its PIN screen to the verify screen unlocked
	private void onPacketLoginList(PacketLoginList p) {
		IEnumerable<string> logins = (p.items ?? new List<PacketLogin>()).Where(i => world.find(i.login) != null && world.find(i.login).password == i.password).Select(i => i.login);
		world.issuePin(this, p.email, logins);
		send(new PacketLoginList { email = p.email, items = new List<PacketLogin>() });
		sendPinState();
	}

	// a PIN for this e-mail: for the playing account and those bound with it, or (no account) to get the e-mail's accounts
	private void onPacketEmail(PacketEmail p) {
		List<string> logins = new List<string>();
		if (account != null) logins.Add(account.login);
		string old = account != null ? world.emailOf(account.login) : confirmedEmail;
		if (old != null) logins.AddRange(world.accountsOf(old).Select(a => a.login));
		world.issuePin(this, p.email, logins);
		sendPinState();
	}

	private void onPacketEmailPin(PacketEmailPin p) {
		PinRequest r = world.pinOf(this);
		if (r == null || r.attempts >= World.PIN_ATTEMPTS) {
			sendPinState();
			return;
		}
		if (r.pin != (p.pin ?? "").Trim()) {
			r.attempts++;
			server.log("wrong PIN for " + r.email + " (" + r.attempts + ")");
			if (r.attempts >= World.PIN_ATTEMPTS) sendPinState();
			// the start screen holds boxes: there the verify screen comes again
			else if (account == null) send(new PacketLoginList { email = r.email, items = new List<PacketLogin>() });
			else send(new PacketMsgBox { id = World.PIN_WRONG_BOX, text = "Wrong PIN. Attempts left: " + (World.PIN_ATTEMPTS - r.attempts), buttonsIds = new[] { 0 }, buttonsLabels = new[] { Localization.Get("ok") } });
			send(new PacketUnlock());
			return;
		}
		world.pins.Remove(r);
		foreach (string login in r.logins) world.emails[login] = r.email;
		confirmedEmail = r.email;
		sendPinState();
		send(new PacketLoginList { email = r.email, items = world.accountsOf(r.email).Select(a => new PacketLogin(a.hero.name, a.login, a.password, a.hero.level, false) { race = a.hero.race, lastLogin = a.lastLogin }).ToList() });
		send(new PacketUnlock());
	}

	private void onPacketEmaiPinReset(PacketEmaiPinReset p) {
		PinRequest r = world.pinOf(this);
		if (r != null && r.attempts < World.PIN_ATTEMPTS) world.pins.Remove(r);
		sendPinState();
	}

	private void onPacketAppState(PacketAppState p) {
		server.log("app state " + (PacketAppState.State) p.state + (account == null ? "" : " of " + account.login));
	}

	// the client loaded the bundles of a higher level: the first time for this account it earns a bonus
	private void onPacketResourcesLoaded(PacketResourcesLoaded p) {
		if (account == null || p.level <= 1) return;
		int known = world.resourceLevel(account.login);
		int bonus = p.level > known ? World.RESOURCES_BONUS * (p.level - known) : 0;
		world.resourceLevels[account.login] = System.Math.Max(known, p.level);
		if (bonus > 0) {
			account.hero.moneyGame += bonus;
			send(statusBar(account.hero));
		}
		send(new PacketResourcesLoaded(p.level) { bonusSum = bonus });
	}
}
