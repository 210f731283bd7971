using UnityEngine;

/// <summary>
/// The social networks menu; while it is open, the quit menu stays closed.
/// </summary>
public class socialNetworks : MonoBehaviour {
	public bool socialActive;
}
