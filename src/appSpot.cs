/*
 * Shows a downloaded promotional icon as a clickable GUI button, and when it is clicked, follows a
 * server redirect and opens the resulting link. Awake picks the endpoints from the object's name.
 * Start enables loading only when the global settings object exists and the name is not an iOS
 * variant. createIcon posts the app's query to fetch the image and places it by the anchor flags.
 * OnGUI draws the icon, reloads it every waitTimeNextReload seconds, and spins a loading image
 * while getRedirect runs; getRedirect reuses the form that createIcon built.
 */
using UnityEngine;
using System.Collections;

public class appSpot : MonoBehaviour {
	/// <summary>
	/// createIcon replaces the ?????? marker in these URLs with the global app name before any
	/// request.
	/// </summary>
	private string myIconUrlAndroid = "http://??????.android.adserver.example/android/ad/appspot/appspot.pl";
	private string myRedirectURLAndroid = "http://??????.android.adserver.example/android/ad/appspot/redirect.pl";
	private string myIconUrlIosPremium = "http://??????.iphone.adserver.example/games/ad/appspot/appspot.pl";
	private string myRedirectURLIosPremium = "http://??????.iphone.adserver.example/games/ad/appspot/redirect.pl";
	private string myIconUrlIosFree = "http://??????.iphone.adserver.example/games/ad/appspot/appspot.pl";
	private string myRedirectURLIosFree = "http://??????.iphone.adserver.example/games/ad/appspot/redirect.pl";
	private float guiRatio;
    private float placingx;
    private float placingy;
	private float sWidth;
	private float sHeigth;
	/// <summary>
	/// createIcon checks the anchor flags in this order, so if several are set, the last true one
	/// decides the position.
	/// </summary>
	public bool LeftTop, MiddleTop, RightTop, LeftMiddle, Middle, RightMiddle, LeftBottom, MiddleBottom, RightBottom;
	/// <summary>
	/// Margins are scaled by myProportion, like iconSize.
	/// </summary>
	public int marginOverall, marginLeft, marginRight, marginTop, marginBottom;
	public float iconSize;
	/// <summary>
	/// Seconds between icon reloads, measured in real time since startup.
	/// </summary>
	public float waitTimeNextReload = 300;
	private float myProportion, adX, adY;
	private WWWForm form;
	private WWWForm formRedirect;
	private string myIconUrl, myRedirectURL;
	private Texture2D tempImage;
	private string myPictureName;
	/// <summary>
	/// GUI.depth used for the icon and the spinner; lower values draw over other GUI.
	/// </summary>
	public int setToFront = -1000000;
	
	private bool appSpotActive;
	private bool appSpotShow;
	private bool loading;
	public Texture2D loadImage, backgroundTexture;
	public GameObject GlobalVariables;
	private float rotAngle, savedTime, timerForReload;
	private bool premiumApp;
	
	public GUIStyle myGuiStyle;
	
	void Awake() {
		sWidth = Screen.width;
		sHeigth = Screen.height;
		placingx = sWidth / 2;
		placingy = sHeigth / 2;
		form = new WWWForm();
		formRedirect = new WWWForm();
		tempImage = new Texture2D(128, 128, TextureFormat.ARGB32, false);
		
		// Start repeats this check and can turn the spot off again.
		if (GameObject.Find("_KC Global Variable - do not destroy")) {
			appSpotActive = true;	
		}
		// The endpoints depend on the object's name; if it contains none of the three markers,
		// both URLs stay unset.
		if(gameObject.name.Contains("Android")){
			myIconUrl = myIconUrlAndroid;
			myRedirectURL = myRedirectURLAndroid;
		}
		else if(gameObject.name.Contains("IOS Premium")){
			myIconUrl = myIconUrlIosPremium;
			myRedirectURL = myRedirectURLIosPremium;
		}
		else if(gameObject.name.Contains("IOS Free")){
			myIconUrl = myIconUrlIosFree;
			myRedirectURL = myRedirectURLIosFree;
		}
	}
	
	// Use this for initialization
	void Start () {
		if (GameObject.Find("_KC Global Variable - do not destroy")) {
			appSpotActive = true;
			// Objects named for iOS are switched off even when settings exist, so only the Android
			// variant loads icons.
			if(gameObject.name.Contains("IOS Premium") || gameObject.name.Contains("IOS Free")) appSpotActive = false;
			premiumApp = GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().premiumApp;
		}
		if (appSpotActive){	            
            timerForReload = Time.realtimeSinceStartup;
            StartCoroutine(createIcon());
        }
	}
	
	IEnumerator createIcon() {
		string myAppName = GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_app_name;
		// On reloads Replace changes nothing, because the marker was already substituted the first
		// time.
		myRedirectURL = myRedirectURL.Replace("??????",myAppName);
		myIconUrl = myIconUrl.Replace("??????",myAppName);
		string postQuery = GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_app_query;
		// global_app_query is read as "k=v&k=v" into POST fields. Pairs without '=' or with an
		// empty key are skipped, and anything after a second '=' is dropped. For example,
		// "a=1&b&=2" adds only a=1. Each load starts a new form.
		form = new WWWForm();
		string[] postArray = postQuery.Split("&"[0]);
		foreach (string parameter in postArray) {
			string[] parameterSplit = parameter.Split("="[0]);
			if (parameterSplit.Length > 1 && parameterSplit[0]!=string.Empty) form.AddField(parameterSplit[0],parameterSplit[1]);
		}
		
		if(gameObject.name.Contains("IOS Premium")) form.AddField("spottype","p");
		HTTP.Request myURL = new HTTP.Request(myIconUrl, form);
		myURL.Send();
		float myWaitTime = 0.0f;
		// Polls once per frame until the request finishes or about 7 seconds of frame time have
		// passed; a response that arrives later is not used.
		while ((myURL.isDone == false && myWaitTime < 7)||(myURL.state != HTTP.RequestState.Waiting && myWaitTime > 2 && myURL.isDone == false && myWaitTime < 7)) {
			yield return new WaitForEndOfFrame();
			myWaitTime += Time.deltaTime;
		}
		// A response counts as an image only if its text is longer than 50 characters and contains
		// neither "html" nor "Not Found". Otherwise the previous icon, if any, stays on screen.
		if(myURL.exception == null && myURL.isDone == true && (myURL.response.Text.Contains("html")==false &&
                                                               myURL.response.Text.Contains("Not Found")==false &&
                                                               myURL.response.Text != null &&
                                                               myURL.response.Text.Length > 50)){
            myPictureName = myURL.uri.OriginalString;
            // myPictureName becomes the last path segment of the requested URI; a path ending
            // "a/b/c.pl" gives "c.pl". getRedirect later sends it as the query and as redirect_id.
            int cutIndex = (myPictureName.Length - (myPictureName.LastIndexOf("/")+1));
            myPictureName = myPictureName.Substring(myPictureName.LastIndexOf("/")+1, cutIndex);
            tempImage = new Texture2D(128, 128, TextureFormat.ARGB32, false);
            // LoadImage resizes the texture to the decoded image, so 128x128 is only the starting
            // size.
            tempImage.LoadImage(myURL.response.Bytes);
            // The scale fits the loaded image to the screen: a 128x128 icon on a 1920x1080 screen
            // gives min(1080/128, 1920/128) = 8.44.
            float myProportionheight = (float)Screen.height / (float)(tempImage.height);
            float myProportionwidth = (float)Screen.width / (float)(tempImage.width);

            if (myProportionheight < myProportionwidth){
                myProportion = myProportionheight;
            }
            else{
                myProportion = myProportionwidth;
            }
            // Positions use the screen size captured in Awake, so they do not follow later
            // resolution changes.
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
            // Set only after a successful load; until then OnGUI draws no icon.
            appSpotShow = true;
        }
	}
	
	void OnGUI() {
		
		// premiumApp is read in Start; premium apps never show the icon.
		if (appSpotShow && premiumApp == false) {
			GUI.depth = setToFront;
			
			if(GUI.Button(new Rect(adX, adY, iconSize * myProportion, iconSize * myProportion), tempImage, myGuiStyle)) {
                loading = true;
                // Setting loading pauses reloads and draws the spinner below until getRedirect
                // finishes.
                StartCoroutine(getRedirect(myRedirectURL, myPictureName));
            }
            // The timer is reset before starting the coroutine, so several OnGUI passes in one
            // frame start only one reload.
            if (loading == false && timerForReload + waitTimeNextReload < Time.realtimeSinceStartup){
                timerForReload = Time.realtimeSinceStartup;
                StartCoroutine(createIcon());
            }
		}
		if (loading){
			// The spinner uses the same fit-to-screen scale for loadImage and is drawn at a fifth
			// of that size in the screen centre.
			float myProportionheight = (float)Screen.height / (float)(loadImage.height);
            float myProportionwidth = (float)Screen.width / (float)(loadImage.width);
			float tempP = 0.0f;
            if (myProportionheight < myProportionwidth){
                tempP = myProportionheight;
            }
            else{
                tempP = myProportionwidth;
            }
			
			GUI.color = new Color(1f, 1f, 1f, 1f);
			Matrix4x4 matrixBackup = GUI.matrix;
			// The angle advances 30 degrees at most every 0.1 seconds of real time and wraps to 0
			// at 360, so a full turn takes about 1.2 seconds.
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
			GUI.DrawTexture(new Rect(Screen.width/2f-(loadImage.width/2f)*tempP/5, Screen.height/2f-(loadImage.height/2f)*tempP/5, loadImage.width*tempP/5, loadImage.height*tempP/5), backgroundTexture);
			// RotateAroundPivot changes GUI.matrix, so only the second texture spins; restoring
			// the backup keeps later GUI unrotated.
			GUIUtility.RotateAroundPivot(rotAngle,  pivotPoint);
		    GUI.DrawTexture(new Rect(Screen.width/2f-(loadImage.width/2f)*tempP/5, Screen.height/2f-(loadImage.height/2f)*tempP/5, loadImage.width*tempP/5, loadImage.height*tempP/5), loadImage);
			GUI.matrix = matrixBackup;
		}
		
	}
	
	IEnumerator getRedirect(string url, string query) {
		// The picture name is appended as the query string.
		url = url + "?" + query;
		// The redirect sends the icon's form with redirect_id, added once to each form createIcon
		// makes.
		if (formRedirect != form) {
			formRedirect = form;
			formRedirect.AddField("redirect_id", query);
		}
		HTTP.Request myURL = new HTTP.Request(url, formRedirect);
		myURL.Send();
		float myWaitTime = 0.0f;
		// Waits up to about 5 seconds of frame time; the loop ends early once the request's URI no
		// longer points at the ad server or has become a store link.
		while (myURL.uri.ToString().Contains(".adserver.") && myURL.uri.ToString().Contains("market://") == false && myURL.uri.ToString().Contains("itunes.apple.com") == false &&
			  ((myURL.isDone == false && myWaitTime < 5)||(myURL.state != HTTP.RequestState.Waiting && myWaitTime > 2 && myURL.isDone == false && myWaitTime < 5))) {
			yield return new WaitForEndOfFrame();
			myWaitTime += Time.deltaTime;
		}
		// loading is cleared before any link opens, so the spinner stops and reloads resume even
		// when nothing is opened.
		loading = false;
		if (myURL.uri.ToString().Contains(".adserver.") == false || myURL.uri.ToString().Contains("market://") || myURL.uri.ToString().Contains("itunes.apple.com")) {
			// Only a URI that has left the ad server or is a store link is opened, with "/?"
			// rewritten to "?" first.
			Application.OpenURL(myURL.uri.ToString().Replace("/?","?"));
		}	
	}
}
