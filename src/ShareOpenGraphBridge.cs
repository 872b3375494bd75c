using UnityEngine;

/// <summary>
/// Share open graph bridge.
/// </summary>
public class ShareOpenGraphBridge : MonoBehaviour
{
	/// <summary>
	/// Shares the specified message and store URL.
	/// </summary>
	/// <param name="message">Message.</param>
	/// <param name="storeURL">Store URL.</param>
	public static void Share(string message, string storeURL) {
		
		// AndroidJavaClass works only in the Android player, and the plugin class must be packaged
		// with the build.
		AndroidJavaClass openGraphClass = new AndroidJavaClass("com.fenremex.android.plugin.FBOpenGraph");
		AndroidJavaClass unityPlayerClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		
		// The plugin's static Share must accept the current activity, followed by the message and
		// the store URL.
		openGraphClass.CallStatic("Share",unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity"), message, storeURL);

	}
}
