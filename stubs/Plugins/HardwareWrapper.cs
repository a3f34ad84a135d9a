// Stand-in for the device and analytics plug-in (phone, e-mail, SMS, Google Analytics): no device here, so it answers "none" and logs.
using UnityEngine;

public class HardwareWrapper {
	private static readonly HardwareWrapper instance = new HardwareWrapper();

	public static HardwareWrapper Instance { get { return instance; } }

	public string getPhoneNumber() { return ""; }

	public string getEmail() { return ""; }

	public bool isTelephonyAvailable() { return false; }

	public void sendSms(string number, string text) {
		Debug.Log("SMS not sent (no telephony): " + number + " " + text);
	}

	public static void sendGAEvent(string category, string action, string label) {
		Debug.Log("GA event: " + category + " / " + action + " / " + label);
	}

	public static void sendGATiming(string category, long interval, string name, string label) {
		Debug.Log("GA timing: " + category + " / " + name + " / " + label + " = " + interval + " ms");
	}
}
