/*
 * Clicking loads the scene named after this GameObject, unless its texture is the lock texture and
 * testApp is off.
 */
using UnityEngine;

public class chooseLevel : MonoBehaviour {
	public  Texture @lock;
	public  int loadlevel;
	bool zoom = false;
	public	bool testApp;

	public void OnMouseDown(){
		if (!testApp){
			if(renderer.material.mainTexture != @lock )
			Application.LoadLevelAsync(this.name);
		}else{
			Application.LoadLevelAsync(this.name);
		}
	}
	public void Update(){
		
		}
}
