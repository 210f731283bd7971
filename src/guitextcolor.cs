/*
 * Reapplies the inspector colour to the GUIText material every frame.
 */
using UnityEngine;

public class guitextcolor : MonoBehaviour
{
    public Color color;
	public void Update ()
	{
		guiText.material.color = color;
	}
}
