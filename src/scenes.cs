/*
 * Keeps the screen awake and gives the level cubes from index 0 through the saved killredlevel
 * value, inclusive, their textures. In debug mode that saved value is first set to freeLevel.
 */
using UnityEngine;

public class scenes : MonoBehaviour
{
	
	public Transform[] cube;
	public Texture[] textures;
	public  bool debugOn = false; 
	public  int freeLevel = 15; 
	
	
	public  void Start ()
	{ 
		if (debugOn == true)
        { 
			PlayerPrefs.SetInt("killredlevel",freeLevel);
			Debug.Log("all levels set to free ***********************************************");
        }
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		for (var i = 0; i<=PlayerPrefs.GetInt("killredlevel"); i++) 
		{
			cube[i].root.renderer.material.mainTexture = textures[i];
		}
		
	}
}
