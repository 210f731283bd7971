/*
 * Shows a spinning loading image in the screen centre while a scene loads. One instance persists
 * across scene loads. Each frame, Update sets drawing on or off from Application.isLoadingLevel,
 * and OnGUI draws a background texture plus a rotating loadImage at a fifth of the fit-to-screen
 * size.
 */
using UnityEngine;

public class loadingActivityIndicator : MonoBehaviour {

	private bool ObjectActive;
	public Texture2D loadImage;
	public Texture2D backgroundTexture;

	private float guiRatio;
	private float sWidth;
	private float sHeigth;
	public bool LeftTop, MiddleTop, RightTop, LeftMiddle, Middle, RightMiddle, LeftBottom, MiddleBottom, RightBottom;
	public int marginOverall, marginLeft, marginRight, marginTop, marginBottom;
	private float myProportion, imageSizeY, imageSizeX;
	private float rotAngle, savedTime;
	
	public bool timeOut;
	/// <summary>
	/// Once timeOut is set, drawing is held off for three Update calls; on the fourth call the
	/// counter goes back to 4 and timeOut clears.
	/// </summary>
	private int timeCount = 4;
	public int setToFront = -3000000;

	void Awake() {
		//Workaround to avoid multiple indicator objects when changing scenes
		Object[] obj = FindSceneObjectsOfType(GetType());
		// A copy found next to an existing indicator destroys its object, leaving the first
		// indicator as the persistent one.
		if (obj.Length >= 2) Destroy(gameObject);
		DontDestroyOnLoad(this);
	}

	void OnGUI() {
		if (ObjectActive) {
			float myProportionheight = (float)Screen.height / (float)(loadImage.height);
            float myProportionwidth = (float)Screen.width / (float)(loadImage.width);

            if (myProportionheight < myProportionwidth){
                myProportion = myProportionheight;
            }
            else{
                myProportion = myProportionwidth;
            }
			Matrix4x4 matrixBackup = GUI.matrix;
			// Steps 30 degrees every 0.1 seconds of real time, about 1.2 seconds per turn,
			// regardless of Time.timeScale.
			if (savedTime < Time.realtimeSinceStartup){
				rotAngle = rotAngle + 30f;
				if (rotAngle >= 360)
				{
					rotAngle = 0;
				}
				savedTime = Time.realtimeSinceStartup + 0.1f;
			}
			GUI.depth = setToFront;
		    Vector2 pivotPoint = new Vector2((Screen.width / 2), (Screen.height / 2));
			GUI.DrawTexture(new Rect(Screen.width/2f-(loadImage.width/2f)*myProportion/5, Screen.height/2f-(loadImage.height/2f)*myProportion/5, loadImage.width*myProportion/5, loadImage.height*myProportion/5), backgroundTexture);
			GUIUtility.RotateAroundPivot(rotAngle,  pivotPoint);
		    GUI.DrawTexture(new Rect(Screen.width/2f-(loadImage.width/2f)*myProportion/5, Screen.height/2f-(loadImage.height/2f)*myProportion/5, loadImage.width*myProportion/5, loadImage.height*myProportion/5), loadImage);
			GUI.matrix = matrixBackup;
		}
	}

	void Update() {
		if (Application.isLoadingLevel) ObjectActive = true;
		if (!Application.isLoadingLevel) ObjectActive = false;
		if (timeOut){
			timeCount -= 1;
			if (timeCount > 0) {
				ObjectActive = false;
			}
			else{
				timeCount = 4;
				timeOut = false;
			}
		}
	}
}
