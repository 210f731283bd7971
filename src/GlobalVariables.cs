/*
 * Holds app-wide settings that other components read by finding this object by its name; Awake
 * also keeps the screen from sleeping while the app runs.
 */
using UnityEngine;

public class GlobalVariables: MonoBehaviour {
	public bool premiumApp;
	public bool optimizeAppSlow;
	public int optimizeOriginalWidth;
	public int optimizeOriginalHeight;
	public int newResolutionWidth;
	public int newResolutionHeight;
	public string global_app_query = string.Empty;
	public string global_app_name = string.Empty;
	public string global_app_build_id = string.Empty;
	public string global_postpread = string.Empty;

	void Awake() {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

}
