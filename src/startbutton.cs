/*
 * Clicking this object's collider loads the scene at build index 16.
 */
using UnityEngine;

public class startbutton : MonoBehaviour {
	
	public void OnMouseDown ()
	{
		Application.LoadLevelAsync(16); 
	}
	
	public void OnGUI()
	{
		
	}
	
}
