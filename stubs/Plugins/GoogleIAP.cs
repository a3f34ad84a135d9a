// Stand-in for the Google Play billing plug-in: there is no store here, so every purchase ends unpaid (cancelled).
using UnityEngine;

public class GoogleIAP {
	private static readonly GoogleIAP instance = new GoogleIAP();

	public static GoogleIAP Instance { get { return instance; } }

	// the store's answer: nothing is bought and nothing is sent to the game server
	public void purchaseProduct(string productId) {
		Debug.LogWarning("Google Play purchase of " + productId + " cancelled: no store");
	}
}
