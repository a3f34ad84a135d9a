/*
 * Carries a login and a password. Its doJob does nothing when it runs.
 */
using UnityEngine;

public class PacketStartLogin : Packet {

	public string login;
	public string password;
	
	public PacketStartLogin(string login, string password) {
		this.login = login;
		this.password = password;
	}
	
	public override void doJob(PacketContext context) {
	}
}
