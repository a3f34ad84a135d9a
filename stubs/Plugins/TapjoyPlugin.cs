// Stand-in for the Tapjoy ads plug-in: no ad network here, the connect request is only logged.
using System.Collections.Generic;
using UnityEngine;

public static class TapjoyPlugin {
	private static bool logging;

	public static void EnableLogging(bool enable) {
		logging = enable;
	}

	public static void RequestTapjoyConnect(string appId, string secretKey) {
		RequestTapjoyConnect(appId, secretKey, null);
	}

	public static void RequestTapjoyConnect(string appId, string secretKey, Dictionary<string, string> flags) {
		Debug.Log("Tapjoy connect " + appId + (logging && flags != null ? " " + string.Join(",", flags.Keys) : ""));
	}
}
