/*
 * Each frame, makes the _TintColor alpha of every renderer here and in children ping-pong between
 * 0 and duration, logging material names.
 */
using UnityEngine;

public class pulsingLight : MonoBehaviour {
	public float duration = 5.1F;
	Color color;

		
	// Use this for initialization
	void Start () 
	{
	}
	
	void Update () 
	{
		Renderer[] rs = gameObject.GetComponentsInChildren<Renderer>();
		foreach (Renderer r in rs) 
		{
			print (r.material.name);
			
			color = r.material.GetColor("_TintColor");
			color.a = Mathf.PingPong(Time.time, duration);
			r.material.SetColor("_TintColor", color);
		}
	}
}
