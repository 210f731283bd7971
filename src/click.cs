/*
 * While the static turnOn flag is set, a click plays the sound and destroys the object 0.1 seconds
 * later.
 */
using UnityEngine;
using System.Collections;

public class click : MonoBehaviour
{
	public  static bool turnOn=true;
	public  void Start ()
	{
		turnOn=true;
	}
	public IEnumerator OnMouseDown ()
	{
		if(turnOn==true)
		{
			audio.Play ();
			yield return new WaitForSeconds(0.1f);
			Destroy(gameObject);
		}
	}
}
