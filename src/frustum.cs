/*
 * At start, moves the objects named "Left wall" and "Right wall" onto the main camera's left and
 * right frustum planes, turning each wall's up axis to that plane's normal.
 */
using UnityEngine;

public class frustum : MonoBehaviour
{
	private Camera cam;
	private Plane[] planes;
	
	// Use this for initialization
	void Start()
	{	
		cam = Camera.main;
		planes = GeometryUtility.CalculateFrustumPlanes (cam);

		GameObject left = GameObject.Find ("Left wall");
		// This is the point on the plane nearest the world origin.
		left.transform.position = -planes [0].normal * planes [0].distance;
		left.transform.rotation = Quaternion.FromToRotation(Vector3.up, planes[0].normal);

		GameObject right = GameObject.Find ("Right wall");			
		right.transform.position = -planes [1].normal * planes [1].distance;
		right.transform.rotation = Quaternion.FromToRotation(Vector3.up, planes[1].normal);

	}
}
