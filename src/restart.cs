using UnityEngine;

public class restart : MonoBehaviour {
	
	public Texture2D restartLevelTexture;
	public GUISkin guiSkin;
	public float standardResolutionX = 1920;
	public float standardResolutionY = 1080;
	
	// Use this for initialization
	public void Awake () {
		
	}
	
	// Update is called once per frame
	public void Update () {
		
		if (Input.GetKeyUp(KeyCode.Escape)) {
			Application.LoadLevelAsync(16);					
		}
		
	}
	
	//button for restarting the level
	public void OnGUI(){
		// The matrix scales a 1920x1080 layout to the real screen, so the button rect below is in
		// reference pixels; on 960x540 it lands at 375,395.
		GUI.matrix = Matrix4x4.TRS (new Vector3(0, 0, 0), Quaternion.identity, new Vector3(Screen.width /standardResolutionX , Screen.height / standardResolutionY, 1));
		if (GUI.Button(new Rect(750, 790, 460, 100), restartLevelTexture, guiSkin.button)) {
			// Reloading the current scene index resets every timer and score.
			Application.LoadLevel(Application.loadedLevel);
		}
	}
}
