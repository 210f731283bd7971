using UnityEngine;

/// <summary>
/// Rotates this object continuously on each axis at the speeds set below.
/// </summary>
public class ObjectSpin : MonoBehaviour {
	public float DegreesX;
	public float DegreesY;
	public float DegreesZ;
	
	// Use this for initialization
	public void Start () {
		transform.localRotation=Quaternion.identity;
	}
	
	// Update is called once per frame
	public void Update () {
		// Degrees are per second: scaling by deltaTime keeps the spin speed the same at any frame
		// rate.
		transform.Rotate(DegreesX*Time.deltaTime,DegreesY*Time.deltaTime,DegreesZ*Time.deltaTime);
	}
}
