// Stand-in for the AdMob Android plugin: an ad service that keeps and prints the banner's state and
// shows no ad.
using UnityEngine;

public enum AdMobAndroidAd { BANNER, IAB_MRECT, IAB_BANNER, IAB_LEADERBOARD, SMART_BANNER }

public enum AdMobAdPlacement { TopLeft, TopCenter, TopRight, Centered, BottomLeft, BottomCenter, BottomRight }

public static class AdMobAndroid {
	public static string publisherId { get; private set; }
	/// <summary>The created banner's format; null before createBanner.</summary>
	public static AdMobAndroidAd? banner { get; private set; }
	public static AdMobAdPlacement placement { get; private set; }
	public static bool hidden { get; private set; }

	public static void init(string publisherId) {
		AdMobAndroid.publisherId = publisherId;
		banner = null;
		Debug.Log("AdMob init " + publisherId);
	}

	public static void createBanner(AdMobAndroidAd type, AdMobAdPlacement placement) {
		banner = type;
		AdMobAndroid.placement = placement;
		hidden = false;
		Debug.Log("AdMob banner " + type + " at " + placement);
	}

	public static void hideBanner(bool hide) {
		if (hide != hidden) Debug.Log("AdMob banner " + (hide ? "hidden" : "shown"));
		hidden = hide;
	}
}
