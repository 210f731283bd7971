using UnityEngine;

/// <summary>
/// Lowers the screen resolution when the app runs slowly, and loads the level after the ad in the
/// background while the ad is shown. One instance is kept across levels.
/// </summary>
public class OptimizeScreen : MonoBehaviour {
	AsyncOperation backgroundLoad;

	void Awake() {
		if (FindSceneObjectsOfType(GetType()).Length >= 2) Destroy(gameObject);
		DontDestroyOnLoad(this);
	}

	/// <summary>
	/// Frames of 0.1 s or more count as slow, as the ad scripts take them; a slow app gets half the
	/// resolution once, and the globals keep the original size and the new one.
	/// </summary>
	public void optimizeScreenResolutionNow() {
		GameObject global = GameObject.Find("_KC Global Variable - do not destroy");
		if (!global) return;
		GlobalVariables globals = global.GetComponent<GlobalVariables>();
		if (Time.smoothDeltaTime >= 0.1f) globals.optimizeAppSlow = true;
		if (globals.optimizeAppSlow && globals.optimizeOriginalWidth == 0) {
			globals.optimizeOriginalWidth = Screen.width;
			globals.optimizeOriginalHeight = Screen.height;
			globals.newResolutionWidth = Screen.width / 2;
			globals.newResolutionHeight = Screen.height / 2;
			Screen.SetResolution(globals.newResolutionWidth, globals.newResolutionHeight, true);
		}
	}

	/// <summary>
	/// Starts loading the level but holds the switch until LoadLevelAndOptimize.
	/// </summary>
	public void LoadLevel(int level) {
		backgroundLoad = Application.LoadLevelAsync(level);
		backgroundLoad.allowSceneActivation = false;
	}

	public void LoadLevelAndOptimize(int level) {
		if (backgroundLoad != null && !backgroundLoad.isDone) {
			backgroundLoad.allowSceneActivation = true;
		} else {
			Application.LoadLevelAsync(level);
		}
		optimizeScreenResolutionNow();
	}
}
