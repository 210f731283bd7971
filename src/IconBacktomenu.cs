/*
 * Clicking this object's collider loads the scene at build index 16.
 */
using UnityEngine;

public class IconBacktomenu : MonoBehaviour {

	public void OnMouseDown(){
		Application.LoadLevel(16);
	}
	
}
