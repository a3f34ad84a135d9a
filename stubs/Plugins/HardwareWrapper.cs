// Stand-in for the device and analytics plug-in (phone, e-mail, SMS, Google Analytics): a phone with no number, e-mail or network; it logs.
using UnityEngine;

public class HardwareWrapper {
	private static readonly HardwareWrapper instance = new HardwareWrapper();

	public static HardwareWrapper Instance { get { return instance; } }

	public string getPhoneNumber() { return ""; }

	public string getEmail() { return ""; }

	// a phone (the player's --telephony no makes it a device without one)
	public static bool telephony = true;

	public bool isTelephonyAvailable() { return telephony; }

	// no phone network here: the SMS is not sent, so nothing is paid
	public void sendSms(string number, string text) {
		Debug.Log("SMS \"" + text + "\" to " + number + " not sent: no phone network");
	}

	public static void sendGAEvent(string category, string action, string label) {
		Debug.Log("GA event: " + category + " / " + action + " / " + label);
	}

	public static void sendGATiming(string category, long interval, string name, string label) {
		Debug.Log("GA timing: " + category + " / " + name + " / " + label + " = " + interval + " ms");
	}
}
