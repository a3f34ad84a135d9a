/*
 * Carries an email address set by the constructor; doJob only logs it.
 */
using UnityEngine;
public class PacketEmail : Packet {
	public string email;
	
	public PacketEmail(string email) {
		this.email = email;
	}
	
	public override void doJob(PacketContext context) {
		Debug.Log("PacketEmail: " + email);
	}
}
