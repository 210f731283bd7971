using UnityEngine;
 
/// <summary>
/// Calls the optimizer in Awake when startOnAwake is set, and in Start when startOnStart is.
/// </summary>
public class StartOptimization : MonoBehaviour {
	public bool startOnAwake = false;
	public bool startOnStart = true;
	
	void Awake() {
		if (startOnAwake)
			GameObject.Find("Optimize Screen Resolution").GetComponent<OptimizeScreen>().optimizeScreenResolutionNow();
	}
	void Start() {
		if (startOnStart)
			GameObject.Find("Optimize Screen Resolution").GetComponent<OptimizeScreen>().optimizeScreenResolutionNow();
	}
}
