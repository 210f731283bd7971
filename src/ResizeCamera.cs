/*
 * Widens the main camera's view once at startup on landscape screens narrower than 3:2, scaled by
 * formatLandscape.
 */
using UnityEngine;

public class ResizeCamera : MonoBehaviour {

	public float formatLandscape = 1.2f;
	
	void Awake()
	{	
		float aspect = (float)Screen.width / (float)Screen.height;
		// For 4:3 (aspect 1.333), the orthographic size grows by 0.167 × 1.2 ≈ 0.2, or the field
		// of view by 7.5 × 0.167 × 1.2 ≈ 1.5 degrees.
		if (aspect < 1.5f)
			{
				if (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight || Screen.width > Screen.height)
				{		
					if (Camera.mainCamera.isOrthoGraphic == true)
					{	
						Camera.mainCamera.orthographicSize += (1.5f - aspect) * formatLandscape;
					}
					else
					{
						Camera.mainCamera.fieldOfView += (7.5f * (1.5f - aspect)) * formatLandscape;
					}
				}
			}
	}
}
