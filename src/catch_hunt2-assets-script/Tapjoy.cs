/*
 * Connects to the Tapjoy SDK in Start with logging turned off. Android uses the Android
 * credentials, and iPhone uses the iOS credentials plus an options dictionary. Other platforms
 * make no connect call.
 */
using System.Collections.Generic;
using UnityEngine;
public class Tapjoy : MonoBehaviour
{
	private void Start()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			// Attaches the current thread to the Java VM before the plugin makes its Android
			// calls.
			AndroidJNI.AttachCurrentThread();
		}
		TapjoyPlugin.EnableLogging(false);
		if (Application.platform == RuntimePlatform.Android)
		{
			TapjoyPlugin.RequestTapjoyConnect("YOUR_ANDROID_TAPJOY_APP_ID", "YOUR_ANDROID_TAPJOY_SECRET_KEY");
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("TJC_OPTION_COLLECT_MAC_ADDRESS", "1");
			TapjoyPlugin.RequestTapjoyConnect("YOUR_IOS_TAPJOY_APP_ID", "YOUR_IOS_TAPJOY_SECRET_KEY", dictionary);
		}
	}
}
