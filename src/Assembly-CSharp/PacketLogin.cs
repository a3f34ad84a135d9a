/*
 * Describes one account's login data. When run, it turns itself into an Account and saves it, and
 * it sends an analytics event only if the save reports a change. PacketLoginList also uses it for
 * each list entry.
 */
using UnityEngine;

public class PacketLogin : Packet {
	public string name;
	public string login;
	public string password;
	public int race;
	public int level;
	public long lastLogin;
	public bool init;
	
	public PacketLogin() {
	}
	
	/// <summary>
	/// This constructor leaves race and lastLogin at 0, so toAccount then gives Race 0 and
	/// Timestamp 0.
	/// </summary>
	public PacketLogin(string name, string login, string password, int level, bool init) {
		this.name = name;
		this.login = login;
		this.password = password;
		this.level = level;
		this.init = init;
	}
	
	public override void doJob(PacketContext context)
	{
		Account account = toAccount();
		bool changed = AccountManager.saveAccount(account);
		if (changed) {
			HardwareWrapper.sendGAEvent("School", "Finished", account.Name);
		}
	}
	
	/// <summary>
	/// Copies the fields one to one into a new Account; lastLogin becomes the account's Timestamp.
	/// </summary>
	public Account toAccount() {
		Account account = new Account();
		account.Login = login;
		account.Password = password;
		account.Name = name;
		account.Level = level;
		account.Race = race;
		account.Timestamp = lastLogin;
		return account;
	}
	
	public override string ToString ()
	{
		return (new System.Text.StringBuilder ("PacketLogin [packetId: ")).Append (base.ToString ()).Append (", name: ").Append (this.name).Append (", login: ").Append (this.login).Append (", password: ").Append (this.password).Append (", level: ").Append (this.level).Append (", race: ").Append (this.race).Append (", lastLogin: ").Append (this.lastLogin).Append (']').ToString ();
	}
}
