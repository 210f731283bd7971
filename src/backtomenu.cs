/*
 * Returns to the scene at build index 16 when Escape, the Android back button, is released or when
 * the on-screen button is pressed.
 */
using UnityEngine;

public class backtomenu : MonoBehaviour
{
	public  GUISkin guiSkin;
	public  Texture2D  backtomenuTexture;
	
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
	// Scales the GUI from a 1920 by 1080 layout, so the button rect below is given in reference
	// pixels.
	GUI.matrix = Matrix4x4.TRS (new Vector3(0,0,0), Quaternion.identity, new Vector3 (Screen.width / standardResolutionX, Screen.height / standardResolutionY, 1));    	


		
		if( GUI.Button (new Rect (280,100,460,100), backtomenuTexture,guiSkin.button))
		Application.LoadLevelAsync(16);
	}
}
