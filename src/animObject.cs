/*
 * Starts a looping sound and turns on animation when this object's renderer bounds enter the main
 * camera's view, and stops the sound when they leave, turning animation off a second later. The
 * monsterIsVisible flag keeps the last state, so each change fires once.
 */
using UnityEngine;
using System.Collections;

public class animObject : MonoBehaviour
{
	
	private float Counter;
	private bool monsterIsVisible = false;

	void Start () 
	{
		gameObject.transform.animation.enabled = false;
	}

	void Update() 
	{
		Plane[] planes = GeometryUtility.CalculateFrustumPlanes(Camera.main);
		bool shouldBeVisible = GeometryUtility.TestPlanesAABB(planes, (this.renderer.bounds));
		if (shouldBeVisible && monsterIsVisible == false)
		{
			gameObject.transform.animation.enabled = true;

			PlayMySound();
		}
		else if (shouldBeVisible == false && monsterIsVisible == true)
		{
			StopMySound();
			StartCoroutine(WaitTillNextAnimation());
		}




		Counter += 10.0f * Time.deltaTime;
		// The cast binds before the modulo, so this is zero while Counter is in [0,1), [100,101)
		// and so on: at 10 per second, about 0.1 s every 10 s, possibly several frames.
		int counterInt = (int) Counter % 100;
		
		if (counterInt == 0)
		{
			gameObject.transform.animation.enabled = true;
			
			Transform[] ts= GetComponentsInChildren<Transform>();       
			foreach (Transform t in ts) 
			{
				if (t.name == "mini-moving-mon_2_animations") 
				{
					t.animation.Play("action_03");	
					t.animation.wrapMode = WrapMode.Loop;
				}					
			}			
		}
	}
	
	
	void PlayMySound()
	{
		if (monsterIsVisible == false)
		{
			gameObject.transform.audio.enabled = true;
			gameObject.transform.audio.Play();
			gameObject.transform.audio.loop = true;
			monsterIsVisible = true;
		}
	}
	
	
	void StopMySound()
	{
		if (monsterIsVisible == true)
		{
			gameObject.transform.audio.enabled = false;
			gameObject.transform.audio.Stop();
			gameObject.transform.audio.loop = false;
			monsterIsVisible = false;
		}
	}
	
	IEnumerator WaitTillNextAnimation() {
		yield return new WaitForSeconds(1);
		gameObject.transform.animation.enabled = false;
		yield return new WaitForSeconds(10);
	}
}
