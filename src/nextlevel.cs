/*
 * Shows a button that loads the scene at the next build index, and returns to scene 16 when Escape
 * is released.
 */
using UnityEngine;

public class nextlevel : MonoBehaviour {
//calcolation of ratios
	public  GUISkin guiSkin;
	public  Texture2D  nextLevelTexture;
	
	public  float standardResolutionX = 1920;
   	public  float standardResolutionY = 1080;
	
	// Update is called once per frame
	//update for android back button :
	public void Awake ()
	{

	} 

	public void Update ()
	{
		if (Input.GetKeyUp(KeyCode.Escape))         
    		Application.LoadLevelAsync(16); 
	}

	
	public void OnGUI()
	{
		
		
		
		GUI.matrix = Matrix4x4.TRS (new Vector3(0,0,0), Quaternion.identity, new Vector3 (Screen.width / standardResolutionX, Screen.height / standardResolutionY, 1));  
		
		// The rect is in 1920 by 1080 reference pixels, scaled to the actual screen by the GUI
		// matrix above.
		if( GUI.Button (new Rect (720,790,440,100), nextLevelTexture,guiSkin.button))
			Application.LoadLevelAsync(Application.loadedLevel + 1);
	}
}
