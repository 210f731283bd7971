using UnityEngine;

/// <summary>
/// Keeps a rigidbody on the z=0 plane each physics step.
/// </summary>
public class zlock : MonoBehaviour
{
public virtual void  FixedUpdate (){
		rigidbody.position = new Vector3(rigidbody.position.x, rigidbody.position.y,0);
		float _rot = 0f;
		Quaternion rigidRot = rigidbody.rotation;
		// Only the quaternion's z component is zeroed, not normalised.
		rigidRot.z = _rot;
		rigidbody.rotation = rigidRot;
	}
	
}
