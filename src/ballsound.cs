/*
 * Plays collisionSound on each collision, with the volume stepping down through 0.7, 0.4 and 0.2
 * over the first three plays. After that, play becomes 5 and no sound plays until the static
 * volumeUp flag resets the counter.
 */
using UnityEngine;

public class ballsound : MonoBehaviour{
			public static bool volumeUp=false;

	public AudioClip collisionSound;
	byte play=0;
	// Use this for initialization
	public void Start(){
		volumeUp =false;
	}

	
	public void OnCollisionEnter () {
		if(volumeUp ==true)
		play=0;
		audio.clip = collisionSound;
		
		if(play==1)
			audio.volume=0.4f;
		else if(play==2)
			audio.volume=0.2f;
		else if(play==0)
			audio.volume=0.7f;
		else	//play must be smaller then 2
			play=5;
		
		
		if((!audio.isPlaying) && (play<=2)){
			audio.Play();
			play++;
		}
	}
}
