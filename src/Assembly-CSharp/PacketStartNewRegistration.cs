/*
 * Carries a name and an email, filled by the second constructor. Its doJob does nothing when it
 * runs.
 */
using UnityEngine;

public class PacketStartNewRegistration : Packet {

	public string name;
	public string email;
	
	public PacketStartNewRegistration() {
	}
	
	public PacketStartNewRegistration(string name, string email) {
		this.name = name;
		this.email = email;
	}
	
	public override void doJob(PacketContext context) {
	}
}
