using UnityEngine;

public class startnewgame : MonoBehaviour {
	public Texture2D textura;
	public Texture2D texturaover;

	/// <summary>
	/// Swaps the button texture while a finger hovers.
	/// </summary>
	public void FingerOver () { guiTexture.texture = texturaover; }
		// pointer no longer over button, restore to normal texture  
	
	public void FingerExit () { guiTexture.texture = textura; }
	
	public void OnMouseDown ()
	{
		
	}
	// Update is called once per frame
	//update for android back button :
	
	public void Update ()
	{
	    if (Input.GetKeyUp(KeyCode.Escape))         
		{ 
			
			// The back key only resets the saved "Status Start" value to 0; it stays in this
			// scene.
			PlayerPrefs.SetInt("Status Start" , 0);
			
		}
	}

}
