using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestClient;

// Lands: a capturable location's land screen of its phase, registration for its fights.
public class LandsTests {
	// a hero of level 5 in a clan of its own logs in at the location (then opens the land from the duels screen); the Wolves own the Swamp
	static Hero login(int locationId, Action<Hero, Land> setup) {
		// The hub's bonus is marked as just taken before the hero logs in.
		UserAccount a = newHero(5, locationId, h => {
			server.world.hub(h).bonusTaken = DateTime.UtcNow;
			server.world.newClan("Bears" + h.id, h);
			Land l = server.world.lands[locationId];
			// Location 11 opens in the qualification registration with the Wolves as owner; any
			// other location opens in its info with no owner. Every field is reset because the
			// server's world is shared by the tests, so an earlier test's registrations, attacker
			// or phase would otherwise carry over.
			l.state = locationId == 11 ? PacketLand.State.QUALIFICATION_REG : PacketLand.State.INFO;
			l.qualification.Clear(); l.attack.Clear(); l.defend.Clear();
			// The phase ends a full phase from now, so it cannot run out on its own during a test.
			// Tests that need it over set phaseEnds to now in their setup.
			l.attacker = 0; l.fightId = 0; l.phaseEnds = World.now() + World.LAND_PHASE_MS;
			l.owner = locationId == 11 ? server.world.clans.First(c => c.name == "Wolves").id : 0;
			// The setup runs after the defaults above, so it can override any of them.
			if (setup != null) setup(h, l);
		});
		Assert.True(TestClient.start(server.port, false));
		until(() => current() != null, 30);
		loginAs(a);
		until(() => Application.loadedLevelName == "Location" && current() == "ScreenLocation", 60);
		Host.RunFor(0.5f);
		settle();
		until(() => Commands.find("button-bottom-duels") != null);
		return a.hero;
	}

	static Hero openLand(int locationId, Action<Hero, Land> setup = null) {
		Hero h = login(locationId, setup);
		click("button-bottom-duels");
		until(() => current() == "ScreenDuels");
		click(Localization.Get("land"));
		return h;
	}

	// the lands' phases end (the console's `land next`): the user opens the land again
	static void phaseOver(string screen) {
		// landNext ends every land's phase at once. The screen already open keeps its old state,
		// so the land is left and opened again to request the new state.
		server.landNext();
		back();
		click(Localization.Get("land"));
		until(() => current() == screen);
	}

	static string clanOf(Hero h) {
		// The world is read under its lock, as the tests do wherever the world is touched while
		// the client runs.
		lock (server.world) return server.world.clanOf(h.id).name;
	}

	// the info shows the world's awards and capture day; when its time is over the qualification registration opens
	[Fact]
	public void landWithoutAnOwnerShowsItsInfo() {
		openLand(12);
		until(() => current() == "ScreenLand");
		// Opening the land sends a request carrying the land's id.
		Assert.Contains(server.receivedPackets, p => p is PacketLandRequest r && r.id == 12);
		string[] info = { "Cemetery", FormatUtils.localizeFormat("land_award", FormatUtils.formatMoney(0, World.landAwards[12][0])),
			FormatUtils.localizeFormat("land_clan_award", FormatUtils.formatMoney(0, World.landAwards[12][1])), FormatUtils.formatCaptureDay(server.world.lands[12].day) };
		until(() => info.All(t => Commands.screen().Contains("item \"" + t + "\"")));
		// A land without an owner shows no owner line.
		Assert.DoesNotContain(Localization.Get("Owner"), Commands.screen());
		phaseOver("ScreenLandRegistration");
	}

	[Fact]
	public void registerAndUnregisterForTheQualification() {
		Hero h = openLand(11);
		until(() => current() == "ScreenLandRegistration");
		Assert.Contains("Wolves", Commands.screen());
		click(Localization.Get("Registration"));
		until(() => current() == "ScreenLandRegistration" && Commands.screen().Contains(h.name));
		click(Localization.Get("Unregistration"));
		until(() => current() == "ScreenLandRegistration" && Commands.find(Localization.Get("Registration")) != null);
		Assert.DoesNotContain(h.name, Commands.screen());
		phaseOver("ScreenLand");
		// With nobody registered, the qualification ends back at the info and the Wolves still own
		// the land.
		until(() => Commands.screen().Contains(Localization.Get("Owner")) && Commands.find("Wolves") != null);
	}

	// in the capture registration the attacking clan's hero joins its side of the fight; the larger side takes the land
	[Fact]
	public void attackersRegisterForTheCapture() {
		// The attacker is the hero's own clan, so its registration puts the hero on the attacking
		// side.
		Hero h = openLand(11, (hero, l) => { l.state = PacketLand.State.CAPTURE_REG; l.attacker = server.world.clanOf(hero.id).id; });
		until(() => current() == "ScreenLandFightRegistration");
		Assert.Contains("Wolves", Commands.screen());
		click(Localization.Get("Registration"));
		until(() => current() == "ScreenLandFightRegistration" && Commands.screen().Contains(h.name));
		// The capture registration leads to the capture fight and then to the info. With one
		// attacker and no defender, the hero's clan becomes the owner.
		phaseOver("ScreenLandCaptureFight");
		phaseOver("ScreenLand");
		until(() => Commands.screen().Contains(Localization.Get("Owner")) && Commands.find(clanOf(h)) != null);
	}

	// the time of the registration is over: the registered heroes' qualification fight is on, its screen asks for the fight's details;
	// then the clan of its hero waits to attack, and the capture registration opens
	[Fact]
	public void qualificationFightShowsItsFighters() {
		// The hero is already registered and the registration is already over, so the land opens
		// straight on the qualification fight.
		Hero h = openLand(11, (hero, l) => { l.qualification.Add(hero.id); l.phaseEnds = World.now(); });
		until(() => current() == "ScreenLandQualificationFight");
		until(() => Commands.screen().Contains(h.name));
		PacketFightDetailingRequest r = (PacketFightDetailingRequest) server.receivedPackets.Last(p => p is PacketFightDetailingRequest);
		// The detailing request must name the land's current fight, with the land type.
		lock (server.world) Assert.Equal(server.world.lands[11].fightId, r.id);
		Assert.Equal((int) PacketFightDetailingRequest.Type.LAND, r.type);
		phaseOver("ScreenLandFight");
		until(() => Commands.find(clanOf(h)) != null);
		phaseOver("ScreenLandFightRegistration");
	}

	[Fact]
	public void captureFightShowsBothClans() {
		Hero h = openLand(11, (hero, l) => {
			l.state = PacketLand.State.CAPTURE_REG; l.attacker = server.world.clanOf(hero.id).id;
			// Olaf defends and the registration is already over, so the capture fight is on when
			// the land opens.
			l.attack.Add(hero.id); l.defend.Add(server.world.find("olaf").hero.id); l.phaseEnds = World.now();
		});
		until(() => current() == "ScreenLandCaptureFight");
		until(() => Commands.screen().Contains(h.name) && Commands.screen().Contains("Olaf"));
	}

	// the clan's land tab lists the land it attacks; a new login brings the list again, not twice
	[Fact]
	public void clanShowsTheLandItAttacksOnce() {
		login(11, (hero, l) => { l.state = PacketLand.State.CAPTURE_WAIT; l.attacker = server.world.clanOf(hero.id).id; });
		click("button-bottom-clans");
		until(() => current() == "ScreenClan");
		click(Localization.Get("property"));
		until(() => Commands.screen().Contains("Swamp") && Commands.screen().Contains("\"" + FormatUtils.formatMoney(0, World.landAwards[11][1]) + "\""));
		Assert.Single(ClanManager.Instance.Lands);
		Assert.Equal(PacketLandOwn.State.TRY_CAPTURE, ClanManager.Instance.Lands[0].state);
		// HELLOs are counted before the reconnect, so the wait only ends on a new login.
		int lists = server.received.Count(t => t == PacketType.HELLO);
		NetworkManagerAsync.instance.disconnect(true);
		NetworkManagerAsync.instance.connectShedule();
		until(() => server.received.Count(t => t == PacketType.HELLO) > lists && current() == "ScreenLocation", 30);
		Host.RunFor(1);
		// After the new login the lands list must still hold one entry, not the same land twice.
		Assert.Single(ClanManager.Instance.Lands);
	}

}
