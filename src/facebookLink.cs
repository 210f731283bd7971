/*
 * Draws a fixed icon as a GUI button at one of nine anchor positions and opens the studio's social
 * page in the browser when it is pressed, unless the app is premium. Awake records the screen
 * size, Start computes the icon scale, reads the premium flag and places the icon, and OnGUI draws
 * the button on every GUI pass.
 */
using UnityEngine;

public class facebookLink : MonoBehaviour {
	public Texture2D facebookIcon;
	private float guiRatio;
    private float placingx;
    private float placingy;
	private float sWidth;
	private float sHeigth;
	public bool LeftTop, MiddleTop, RightTop, LeftMiddle, Middle, RightMiddle, LeftBottom, MiddleBottom, RightBottom;
	public int marginOverall, marginLeft, marginRight, marginTop, marginBottom;
	public float iconSize;
	private float myProportion, adX, adY;
	private bool premiumApp;
	public GUIStyle myGuiStyle;
	
	void Awake() {
		sWidth = Screen.width;
		sHeigth = Screen.height;
		placingx = sWidth / 2;
		placingy = sHeigth / 2;
	}
	
	// Use this for initialization
	void Start () {
		// The scale fits the icon to the screen: a 256x256 texture on a 1280x720 screen gives
		// min(720/256, 1280/256) = 2.81, and iconSize and the margins are multiplied by it.
		float myProportionheight = (float)Screen.height / (float)(facebookIcon.height);
        float myProportionwidth = (float)Screen.width / (float)(facebookIcon.width);
		
        if (myProportionheight < myProportionwidth){
            myProportion = myProportionheight;
        }
        else{
            myProportion = myProportionwidth;
        }
		// Without the global settings object premiumApp stays false and the icon is shown.
		if (GameObject.Find("_KC Global Variable - do not destroy")) {
			premiumApp = GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().premiumApp;
		}
		createIcon();

	}
	
	/// <summary>
	/// The flags are tested in order, so the last true flag wins; with none set, the icon stays at
	/// 0,0.
	/// </summary>
	void createIcon() {
		if (LeftTop == true){
            adX = (marginOverall + marginLeft) * myProportion;
            adY = (marginOverall + marginTop) * myProportion;
        }
        if (MiddleTop == true){
            adX = placingx - (iconSize / 2) * myProportion;
            adY = (marginOverall + marginTop) * myProportion;
        }
        if (RightTop == true){
            adX = sWidth - (iconSize + marginOverall + marginRight) * myProportion;
            adY = (marginOverall + marginTop) * myProportion;
        }
        if (LeftMiddle == true){
            adX = (marginOverall + marginLeft) * myProportion;
            adY = placingy - (iconSize / 2) * myProportion;
        }
        if (Middle == true){
            adX = placingx - (iconSize / 2) * myProportion;
            adY = placingy - (iconSize / 2) * myProportion;
        }
        if (RightMiddle == true){
            adX = sWidth - (iconSize + marginOverall + marginRight) * myProportion;
            adY = placingy - (iconSize / 2) * myProportion;
        }
        if (LeftBottom == true){
            adX = (marginOverall + marginLeft) * myProportion;
            adY = sHeigth - (iconSize + marginOverall + marginBottom) * myProportion;
        }
        if (MiddleBottom == true){
            adX = placingx - (iconSize / 2) * myProportion;
            adY = sHeigth - (iconSize + marginOverall + marginBottom) * myProportion;
        }
        if (RightBottom == true){
            adX = sWidth - (iconSize + marginOverall + marginRight) * myProportion;
            adY = sHeigth - (iconSize + marginOverall + marginBottom) * myProportion;
        }
	}
	
	void OnGUI() {
		if (premiumApp == false) {
			// Depth 0 draws beneath GUI with negative depth, such as the spinners in this program.
			GUI.depth = 0;
			
			if(GUI.Button(new Rect(adX, adY, iconSize * myProportion, iconSize * myProportion), facebookIcon, myGuiStyle)) {
				Application.OpenURL("http://www.facebook.com/examplestudio");
			}
		}
	}
	private void OpenFacebookPage(){
		float lastTime = Time.timeSinceLevelLoad;
		Application.OpenURL("facebook://www.facebook.com/examplestudio");
		if (Time.timeSinceLevelLoad - lastTime <= 1f)
			Application.OpenURL("http://www.facebook.com/examplestudio");
	}
	
}
