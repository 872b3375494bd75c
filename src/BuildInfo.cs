/*
 * Serializable record of one build's platform, bundle identifiers, version strings and two store
 * links.
 */
using UnityEngine;

[System.Serializable()]
public class BuildInfo
{
	public enum Platform { iOS, Android }
	public Platform platform;
	public string bundleID;
	public string bundleVersion;
	public string bundleBuildNumber;
	public string storeURL;
	public string directStoreURL;

	public override string ToString ()
	{
		// Yields only platform and version, like "iOS 2.0".
		return string.Format("{0} {1}", platform.ToString(), bundleVersion);
	}
}
