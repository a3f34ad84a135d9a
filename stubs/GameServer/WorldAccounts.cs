// Stand-in for the game server's account records: e-mails bound to logins, PINs issued, resource levels loaded.
using System;
using System.Collections.Generic;
using System.Linq;

// A PIN issued for binding `logins` to `email` (it cannot be mailed here: the server prints it).
public class PinRequest {
	public Session owner;
	public string email, pin;
	public int attempts;
	public List<string> logins;
}

public partial class World {
	public const int PIN_ATTEMPTS = 3, PIN_WRONG_BOX = 61, RESOURCES_BONUS = 100;
	public readonly Dictionary<string, string> emails = new Dictionary<string, string> { { "ragnar", "ragnar@example.org" }, { "olaf", "olaf@example.org" }, { "freya", "freya@example.org" } };
	public readonly List<PinRequest> pins = new List<PinRequest>();
	// login -> the highest resource level the account's client reported loaded (1: the installed bundles)
	public readonly Dictionary<string, int> resourceLevels = new Dictionary<string, int> { { "ragnar", 3 } };
	private readonly Random pinRandom = new Random();

	public PinRequest issuePin(Session owner, string email, IEnumerable<string> logins) {
		pins.RemoveAll(r => r.owner == owner);
		PinRequest r = new PinRequest { owner = owner, email = email, pin = pinRandom.Next(1000, 10000).ToString(), logins = logins.Distinct().ToList() };
		pins.Add(r);
		Console.WriteLine("PIN for " + email + ": " + r.pin);
		return r;
	}

	public PinRequest pinOf(Session s) {
		return pins.LastOrDefault(r => r.owner == s || s.account != null && r.logins.Contains(s.account.login));
	}

	public int resourceLevel(string login) {
		int level;
		return resourceLevels.TryGetValue(login, out level) ? level : 1;
	}

	public string emailOf(string login) {
		string e;
		return login != null && emails.TryGetValue(login, out e) ? e : null;
	}

	public List<UserAccount> accountsOf(string email) {
		return accounts.Where(a => emailOf(a.login) == email).ToList();
	}

	public bool nameTaken(string name, UserAccount except) {
		return accounts.Any(a => a != except && string.Equals(a.hero.name, name, StringComparison.OrdinalIgnoreCase));
	}
}
