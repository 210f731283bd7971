/*
 * Each frame counts elapsed seconds, picks a time limit from the loaded scene index, reads the
 * current score from the score text and shows the whole seconds left in this object's own text.
 * When the floored remaining time hits exactly zero, the score picks the branch: a win shows the
 * win texture and buttons, records progress and runs Dancing then Destroying; a loss runs Dieing,
 * Fading and StopFading. Setting enabled to false in either branch stops Update, so the end
 * sequence starts once, while the coroutines keep running. playOnce, reset in Start, limits the
 * end sound to one.
 */
using UnityEngine;
using System.Collections;

public class winLost : MonoBehaviour
{
//guistuff in the game
	public GUIText scores;
	public GUITexture winText;
	public GameObject container;
	public GameObject particleTap;
	public GameObject particleFade;
	/// <summary>
	/// Holds the fade particle clones made in Fading so StopFading can destroy them later.
	/// </summary>
	public UnityScript.Lang.Array particleFadeArray = new UnityScript.Lang.Array();
	public GUITexture winText2;
	public GameObject nextlevel;
	public GameObject restart;
	public GameObject backtomenu;
	public Texture LostPicture;
	private int levelTimer;
	/// <summary>
	/// Seconds accumulated since this component began updating.
	/// </summary>
	private float reactionTime;
	public int maxLevelScore;
	public int counterScore;

	public GameObject explosion;
	public GameObject winEffect;
	public AudioClip winSound;
	public AudioClip winSound2;
	public AudioClip lostSound;
	public AudioClip lostSound2;
	public AudioClip danceSound;
	public AudioClip dieSound;
	public AudioClip explodeSound;
	public bool playOnce = false;
	/// <summary>
	/// When set, the limits are overridden to 10 seconds and 10 points.
	/// </summary>
	public bool testApp = false;
//guistuff in the game end
	
	public virtual void Start()
	{
	
		nextlevel.SetActive(false);
		restart.SetActive(false);
		backtomenu.SetActive(false);
		playOnce = false;
	
	}
	
	public virtual void Update()
	{
		
		// Escape loads scene index 16 asynchronously.
		if (Input.GetKeyUp(KeyCode.Escape)) Application.LoadLevelAsync(16);
		reactionTime += Time.deltaTime;
		// Example: with levelTimer 100 and reactionTime 99.7, timeEnd is 99 and 1 is shown; the
		// end checks fire once the floor reaches 100.
		float timeEnd = Mathf.Floor(reactionTime);
		
//select time depending on level
		if (Application.loadedLevel == 1 ) levelTimer = 100;
		else if (Application.loadedLevel == 2 ) levelTimer = 150;
		else if (Application.loadedLevel == 3 ) levelTimer = 170;
		else if (Application.loadedLevel == 4 ) levelTimer = 200;
		else if (Application.loadedLevel == 5 ) levelTimer = 180;
		else if (Application.loadedLevel == 6 ) levelTimer = 170;
		else if (Application.loadedLevel == 7 ) levelTimer = 160;
		else if (Application.loadedLevel == 8 ) levelTimer = 170;
		else if (Application.loadedLevel == 9 ) levelTimer = 160;
		else if (Application.loadedLevel == 10 ) levelTimer = 170;
		else if (Application.loadedLevel == 11 ) levelTimer = 160;
		else if (Application.loadedLevel == 12 ) levelTimer = 150;
		else if (Application.loadedLevel == 13 ) levelTimer = 150;
		else if (Application.loadedLevel == 14 ) { levelTimer = 140; maxLevelScore = 3000; }
		else if (Application.loadedLevel == 15 ) { levelTimer = 900; maxLevelScore = 20000; }
		
	//test values
		if (testApp == true){
			// Outside levels 14, 15 and test mode, maxLevelScore keeps whatever value the
			// component was given.
			levelTimer = 10;
			maxLevelScore = 10;
		}	

		// The score text must contain a slash; the part before the first one is parsed, so
		// "2500/3000" gives 2500.
		counterScore = System.Int32.Parse((scores.guiText.text.Substring(0, scores.guiText.text.IndexOf("/"))));

//display the time remaining in GUItext
		if(levelTimer - timeEnd < 0){
		// Clamped so the display never shows a negative count.
		guiText.text = "0"; 
		}
		else guiText.text = ""+(levelTimer - timeEnd);
		
//check for winning condition
		if (levelTimer - timeEnd == 0 && counterScore >= maxLevelScore  ){
			winText.guiTexture.enabled = true;
			if(Application.loadedLevel < 15) {
				nextlevel.SetActive(true);
				// GetInt gives 0 when the key is absent; the stored level is only ever raised.
				if(PlayerPrefs.GetInt("killredlevel")<Application.loadedLevel){
					PlayerPrefs.SetInt("killredlevel", Application.loadedLevel);
				}
			} 
			else backtomenu.SetActive(true);
			
			//play winning sound with randomness so each win sounds a bit different
			
			if(!playOnce){
			// Random.value lies in 0 to 1, so each clip has an even chance.
			if(Random.value < 0.5){
			audio.PlayOneShot(winSound, 1.0f);
			playOnce = true;
			}
			else{
			audio.PlayOneShot(winSound2, 1.0f);
			playOnce = true;
			}
			}
			
			//effects for winning
			if(winEffect) 
			{
				winEffect.SetActive(true);
			}

		//disable clicking and instantiate
			Camera.main.GetComponent<clickdetecting>().enabled = false;
			container.GetComponent<instantiate>().enabled = false;
		
		//call the winning dance
		if(enabled){
			// Cleared before calling Dancing so later frames cannot start it again.
			enabled = false;
			Dancing();
		}
		}
	
//check for losing condition/ not enough score	
		else if (levelTimer - timeEnd == 0 && counterScore < maxLevelScore){
			killer.enable = false;
			Camera.main.GetComponent<clickdetecting>().enabled = false;
			audio.Play();
	
			//play losing sound with randomness so each loss sounds a bit different
			if(!playOnce){
			if(Random.value < 0.5){
			audio.PlayOneShot(lostSound, 0.3f);
			playOnce = true;
			}
			else{
			audio.PlayOneShot(lostSound2, 0.3f);
			playOnce = true;
			}
			}
				
			container.GetComponent<instantiate>().enabled = false;
			
			ballsound.volumeUp = true;
		
		//call losing dance
		if(enabled){
			enabled = false;
			Dieing();
		}
		}	
		
		
	}
	
//winning and losing functions which are calling different functions in this script	
public virtual void Dancing()
{
	//reduce the ambient music
	Camera.mainCamera.audio.volume = 0.1f;
	audio.PlayOneShot(danceSound, 1.0f);

	//the squirrel dance on each squirrel
	foreach (Transform child in container.transform )
		{
			var sBody = child.transform.Find("squirrel_tail_Rig");
			// Each child needs a "squirrel_tail_Rig" child with that animation clip.
			sBody.animation.Play("squirrel_tail_Rig@hip hop runningman dance - loop");  
		}
		
	backtomenu.SetActive(true);
	// Destroying waits for the dance clip to finish before removing the squirrels.
	StartCoroutine(Destroying());
		
}
	
public virtual IEnumerator Destroying()
{


//duration of dance clip
	yield return new WaitForSeconds (6);

	//explostion effect on each squirrel
	foreach (Transform child in container.transform)
		{
			if(explosion)
			{
				// The field is replaced by the new clone, so each later explosion is cloned from
				// the previous one.
				explosion = Instantiate(explosion, child.transform.position, child.transform.rotation) as GameObject;

			}
			Destroy(child.gameObject);

			// The prefab's colour array needs at least five entries; whitening it changes every
			// clone made from the prefab.
			Color[] modifiedColors = particleTap.GetComponent<ParticleAnimator>().colorAnimation;
			modifiedColors[0] = Color.white;
			modifiedColors[1] = Color.white;
			modifiedColors[2] = Color.white;
			modifiedColors[3] = Color.white;
			modifiedColors[4] = Color.white;
			particleTap.GetComponent<ParticleAnimator>().colorAnimation = modifiedColors;
			Instantiate(particleTap, child.transform.position, child.transform.rotation);

		} 

	// Lowered music is restored after the explosions.
	enabled = false;
	Camera.mainCamera.audio.volume = 0.3f;
}
	
public virtual void Dieing()
{

	Camera.mainCamera.audio.volume = 0.1f;
	audio.PlayOneShot(dieSound, 0.9f);

	//squirrel losing condition
	foreach (Transform child in container.transform )
	{
		var sBody = child.transform.Find("squirrel_tail_Rig");
		sBody.animation.Play("squirrel_tail_Rig@crazy hand gesture - loop");         
		
	}
	StartCoroutine(Fading());
	
}

public virtual IEnumerator Fading()
{
	//delay for losing condition	
	yield return new WaitForSeconds (2.6f);		
	
	//explosion effect and loosing picture
	foreach (Transform child in container.transform )
		{
			// The local shadows the field; this.particleFade is the prefab being cloned.
			GameObject particleFade = Instantiate(this.particleFade,child.transform.position, child.transform.rotation) as GameObject;
			particleFadeArray.Push(particleFade);
			Destroy(child.gameObject);
		}
		
	// StopFading waits 1.6 seconds, then removes the clones stored above.
	StartCoroutine(StopFading());
	audio.PlayOneShot(explodeSound, 1.0f);
	Camera.mainCamera.audio.volume = 0.3f;
	winText2.guiTexture.texture = LostPicture;
	winText2.guiTexture.enabled = true;
	backtomenu.SetActive(true);
	// Only the losing path shows the restart button.
	restart.SetActive(true);
}
public virtual IEnumerator StopFading()
{	
	yield return new WaitForSeconds (1.6f);
	foreach (GameObject par in particleFadeArray )
		{
			Destroy(par);
		}
			
}
}
