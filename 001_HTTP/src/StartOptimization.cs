using UnityEngine;
 
/// <summary>
/// Both callbacks call the optimizer unconditionally; startOnAwake and startOnStart are not read
/// here.
/// </summary>
public class StartOptimization : MonoBehaviour {
	public bool startOnAwake = false;
	public bool startOnStart = true;
	
	void Awake() {
		GameObject.Find("Optimize Screen Resolution").GetComponent<OptimizeScreen>().optimizeScreenResolutionNow();
	}
	void Start() {
		GameObject.Find("Optimize Screen Resolution").GetComponent<OptimizeScreen>().optimizeScreenResolutionNow();
	}
}
