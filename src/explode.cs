/*
 * Plays one of two explosion clips at random on start, then fades the material alpha by 2 per
 * second and destroys the root object below 0.1.
 */
using UnityEngine;

public class explode : MonoBehaviour {
	public AudioClip explosionClip;
	public AudioClip explosionClip2;

	// Use this for initialization
	void Start () {
		if (Random.Range(0.0f, 10.0f) > 5.0f)
		{
			audio.PlayOneShot(explosionClip);
		} 
		else
		{
			audio.PlayOneShot(explosionClip2);
		}
	}
	
	void Update () 
	{
		Color temp = renderer.material.color;
		temp.a -= 2.0f * Time.deltaTime;
		renderer.material.color = temp;

		if (renderer.material.color.a <= 0.1f)
		{
			Destroy(transform.root.gameObject);
		}
	}
}
