/*
 * Carries a pin set by the constructor; doJob only logs it.
 */
using UnityEngine;
public class PacketEmailPin : Packet {
	public string pin;
	
	public PacketEmailPin(string pin) {
		this.pin = pin;
	}
	
	public override void doJob(PacketContext context) {
		Debug.Log("PacketEmailPin: " + pin);
	}
}
