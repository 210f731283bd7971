using UnityEngine;

/// <summary>
/// Keeps a rigidbody on the z=0 plane each physics step.
/// </summary>
public class zlock : MonoBehaviour
{
public virtual void  FixedUpdate (){
		rigidbody.position = new Vector3(rigidbody.position.x, rigidbody.position.y,0);
		Quaternion rigidRot = rigidbody.rotation;
		// The quaternion's z component is zeroed, then the rest is scaled back to unit length.
		rigidRot.z = 0f;
		float length = Mathf.Sqrt(rigidRot.x * rigidRot.x + rigidRot.y * rigidRot.y + rigidRot.w * rigidRot.w);
		rigidbody.rotation = new Quaternion(rigidRot.x / length, rigidRot.y / length, rigidRot.z, rigidRot.w / length);
	}
	
}
