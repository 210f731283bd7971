/*
 * Shows a full-screen ad image when this scene first runs and again when it runs later in the same
 * session, then either continues to the next level or quits. Awake fills in defaults and picks the
 * mode. On the first run it is "pread"; if the persistent global-variables object already exists,
 * it is "postad". Awake then builds the query from the app name and two strings from the native
 * javabridge library, and Start adds the orientation and launches GetAndroidPreAd. That coroutine
 * posts the query and, on a usable reply, loads the image, which OnGUI draws over invisible
 * buttons; until then OnGUI spins the loading image. The finishing branches call myloadLevel in
 * "pread" mode or QuitWait in "postad" mode.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
 
public class CallJavaBridge : MonoBehaviour {
    [DllImport("javabridge")]
    private static extern IntPtr getOwnApps();
    
    [DllImport("javabridge")]
    private static extern IntPtr getUserParams();
    
    /// <summary>
    /// Each "??????" in these URL fields is replaced with the cleaned app name in Awake; in
    /// "postad" mode the post URLs are copied over the pre URLs first.
    /// </summary>
    private string myProdName;
    
    private string myPreADUrl = "http://??????.android.miviren.org/android/ad/pread/pread.pl";
    
    private string myRedirectURL = "http://??????.android.miviren.org/android/ad/pread/redirect.pl";

    private string myPostADUrl = "http://??????.android.miviren.org/android/ad/postad/postad.pl";
    private string myPostRedirectURL = "http://??????.android.miviren.org/android/ad/pread/redirect.pl";
    /// <summary>
    /// Either "pread" or "postad"; it decides whether leaving the ad loads nextLevel or quits the
    /// app.
    /// </summary>
    private string prePostAd;

    private string myPictureName;
    public GameObject GlobalVariables;
    private Texture2D preAdImage;
    public Texture2D loadingImage;
    
    public string myAppName;
    public string myAppVersion;
    
    /// <summary>
    /// Scale factor shared by both OnGUI branches: the smaller of the screen-to-image height and
    /// width ratios, so the image fits inside the screen.
    /// </summary>
    private float myProportion = 1;
    private string requestedAdType;
    
    public string myBundleIdentifierAndroid;
    public string myBundleVersion;
    public int myBundleVersionCode;
        
    private float calculatePosition;
    
    public string URLpage = "http://www.elbera.com";
    
    string myQuery = string.Empty;

	public bool useOptimizer = true;
	
	private float rotAngle;
	private float savedTime;
	
	public int nextLevel;
	
	/// <summary>
	/// Created in Awake and filled by GetAndroidPreAd, then posted by both the ad request and
	/// getRedirect, so the redirect carries the same fields.
	/// </summary>
	WWWForm form;
	
	public bool premiumApp = false;
	public bool dontShowPrePostAd = false;
        
	void Awake () {
		if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor) {
			// A disabled behaviour gets no Start, Update or OnGUI calls, so nothing else here runs
			// on other platforms.
			enabled = false;
		} else {
			form = new WWWForm();
        
			if (myBundleIdentifierAndroid == string.Empty) {
				Debug.LogWarning("NO myBundleIdentifierAndroid in CallJavaBridge.cs FOUND!!!! - Setting id to standard id.");
				if (myBundleIdentifierAndroid == string.Empty){
					myBundleIdentifierAndroid = "com.elbera.preadplugintest";
				}
			}
		
			if (myAppVersion == string.Empty) {
				Debug.LogWarning("NO myAppVersion in CallJavaBridge.cs FOUND!!!! - Setting id to standard id.");
				myAppVersion = "1.0";
			}
        
			if (myBundleVersion == string.Empty) {
				Debug.LogWarning("NO myBundleVersion in CallJavaBridge.cs FOUND!!!! - Setting id to standard id.");
				if (myBundleVersion == string.Empty){
					myBundleVersion = "1.0";
				}
			}
        
			if (myBundleVersionCode == 0) {
				Debug.LogWarning("NO myBundleVersionCode in CallJavaBridge.cs FOUND!!!! - Setting id to standard id.");
				if (myBundleVersionCode == 0) {
					myBundleVersionCode = 0;
				}
			}
        
			if (myAppName == string.Empty) {
				Debug.LogWarning("NO myAppName in CallJavaBridge.cs FOUND!!!! - Setting id to standard id.");
				if (myAppName == string.Empty) {
					myAppName = "Test";
				}
			}
        
			// Finding this object means the scene already ran once in this session, because it is
			// created below and kept across level loads.
			GameObject foundObject = GameObject.Find("_KC Global Variable - do not destroy");
        
			if (!foundObject) {
				foundObject = (GameObject) Instantiate(GlobalVariables);
				foundObject.name = "_KC Global Variable - do not destroy";
            
				DontDestroyOnLoad(foundObject);
				
				prePostAd = "pread";
				
				GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_postpread = "pread";
			} else {
				prePostAd = "postad";
				
				GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_postpread = "postad";
			}
			
			if (prePostAd == "postad") {
				myPreADUrl = myPostADUrl;
				myRedirectURL = myPostRedirectURL;
			}
			
			if (premiumApp) {
				GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().premiumApp = true;
			}
		
			myAppName = myAppName.ToLower();
			// Lowercased, then every run of non-letters is removed, e.g. "My App 2" becomes
			// "myapp", before it is put into the URL host.
			myAppName = Regex.Replace(myAppName, "[^a-z]+", string.Empty);
		
			myPreADUrl = myPreADUrl.Replace("??????", myAppName);
			myRedirectURL = myRedirectURL.Replace("??????", myAppName);
			
			GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_app_name = myAppName;
		
			// Both native calls return C string pointers that are read as ANSI text.
			string ownApps = Marshal.PtrToStringAnsi(getOwnApps());
 
			string userParams = Marshal.PtrToStringAnsi(getUserParams());
			// The leading "&" joins the user parameters onto the query; an empty result leaves an
			// empty pair that GetAndroidPreAd skips.
			userParams = "&" + userParams;
        
			// The app_ver field carries the bundle identifier, not a version number.
			myQuery = "own_apps="+ownApps+"&app_ver="+myBundleIdentifierAndroid+"&app_name="+myAppName+userParams;
		
			GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_app_build_id = myBundleIdentifierAndroid;
		
			
			if (GameObject.Find("Loading Indicator")) {
				// Hidden at startup; myloadLevel turns it back on when leaving.
				GameObject.Find("Loading Indicator").GetComponent<loadingActivityIndicator>().enabled = false;
			}
		}
	}
 
	void Start () {
		// Picks "l" for landscape or "p" for portrait; a square screen counts as portrait.
		if (Screen.width > Screen.height) {
			requestedAdType = "l";
		} else {
			requestedAdType = "p";
		}
 
		myQuery = myQuery + "&r_adtype="+ requestedAdType;

		// The query is stored globally and read back at the top of GetAndroidPreAd.
		GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_app_query = myQuery;
		
		StartCoroutine( GetAndroidPreAd() );
	}
 
	IEnumerator GetAndroidPreAd() {
		string postQuery = GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_app_query;
		
		// Premium apps and the opt-out flag skip the request and go straight to continuing or
		// quitting.
		if (premiumApp || dontShowPrePostAd) {
			if (prePostAd == "postad") {
				StartCoroutine(QuitWait());
			} else {
				myloadLevel();
			}
			yield break;
		}

		// Splits the query into name=value pairs, e.g. "a=1&&b=2" gives "a=1", "" and "b=2"; the
		// empty pair is skipped below.
		string[] postArray = postQuery.Split("&"[0]);
				
		foreach (string parameter in postArray) {
			string[] parameterSplit = parameter.Split("="[0]);
			if (parameterSplit[0] != string.Empty) {
 				form.AddField(parameterSplit[0], parameterSplit[1]);
			}
		}

		HTTP.Request myURL = new HTTP.Request(myPreADUrl, form);
		myURL.Send();
		
		float myWaitTime = 0;
		// Waits frame by frame until the request finishes or about 7 seconds of frame time pass.
		while ( !premiumApp && !dontShowPrePostAd && ((!myURL.isDone && myWaitTime < 7) || (myURL.state != HTTP.RequestState.Done && myWaitTime > 2 && !myURL.isDone && myWaitTime < 7)) ) {
			yield return new WaitForEndOfFrame();
			myWaitTime += Time.deltaTime;
		}
		
		// A timeout, an exception, or a reply containing "html" or "Not Found" or of 50 characters
		// or fewer is treated as no ad.
		if (myURL.exception != null || premiumApp || dontShowPrePostAd || !myURL.isDone || myURL.response.Text.Contains("html") || myURL.response.Text.Contains("Not Found") || myURL.response.Text == null || myURL.response.Text.Length <= 50) {
			if (prePostAd == "postad") {
				StartCoroutine(QuitWait());
			} else {
 				myloadLevel();
			}
		} else {
			myPictureName = myURL.uri.OriginalString;
			// Length of the last path segment, e.g. "a/b/img.png": 11 - (3 + 1) = 7, so
			// Substring(4, 7) gives "img.png".
			int cutIndex = myPictureName.Length - (myPictureName.LastIndexOf("/")+1);
        
			myPictureName = myPictureName.Substring(myPictureName.LastIndexOf("/")+1, cutIndex);
 
			// LoadImage resizes the texture to the downloaded image, so the 320x480 size is only
			// initial.
			preAdImage = new Texture2D(320, 480, TextureFormat.RGB24 , false);
			preAdImage.LoadImage(myURL.response.Bytes);
		
			if ( useOptimizer && prePostAd == "pread") {
				GameObject.Find("Optimize Screen Resolution").GetComponent<OptimizeScreen>().LoadLevel(nextLevel);
			}
		}
	}
	
	int waitFrames = 0;
	bool preadAlreadyShown = false;
 
	void OnGUI () {
		GUI.depth = 0;
		if (preAdImage) {
			waitFrames++;
		}
		// The ad appears once frames are smoother than 0.1 s and more than 10 OnGUI calls have
		// passed; preadAlreadyShown then keeps it visible.
		if (preAdImage && ((Time.smoothDeltaTime < 0.1f && waitFrames > 10) || preadAlreadyShown) ) {
			preadAlreadyShown = true;
			savedTime = 0;
			if (!StopShowingPread) {
				if (Screen.width > Screen.height) {
					GUI.DrawTexture(new Rect (0,0, Screen.width, Screen.height), preAdImage, ScaleMode.ScaleToFit, false);
			
					// Zero alpha makes the buttons below invisible while staying clickable over
					// the ad.
					GUI.color = new Color ( 1,1,1, 0.0f );
			
					if(GUI.Button(new Rect (0, 0, Screen.width, Screen.height/2),"1 Button")){
						StartCoroutine( getRedirect( myRedirectURL, myPictureName ));
 					}
			
					if(GUI.Button(new Rect (0, Screen.height/2, Screen.width, Screen.height/2),"1 Button")){
						if (prePostAd == "postad") {
							StartCoroutine( QuitWait() );
						} else {
 							myloadLevel();
						}
					}
				} else {
					GUI.DrawTexture(new Rect (0,0, Screen.width, Screen.height), preAdImage, ScaleMode.ScaleToFit, false);
					
					float proportion1 = (float) Screen.height / (float) preAdImage.height;
					float proportion2 = (float) Screen.width / (float) preAdImage.width;
 
					if (proportion1 < proportion2) {
						myProportion = proportion1;
					} else {
						myProportion = proportion2;
					}
            
					// Top margin of the fitted image, e.g. on a 480x800 screen with a 320x480
					// image: scale 1.5, so 400 - 240 * 1.5 = 40.
					calculatePosition = Screen.height/2 - (preAdImage.height/2 * myProportion); 
			
					GUI.color = new Color ( 1,1,1, 0.0f );
			
					// The click split sits at image rows 415/416; in the example above, the top
					// button is 40 + 415 * 1.5 = 662.5 px tall.
					if(GUI.Button(new Rect (0, 0, Screen.width, calculatePosition + 415 * myProportion),"1 Button")){
						StartCoroutine( getRedirect( myRedirectURL, myPictureName ));
					}
			
					if(GUI.Button(new Rect (0, calculatePosition + 416 * myProportion, Screen.width, Screen.height),"2 Button")){
						if (prePostAd == "postad") {
							StartCoroutine( QuitWait() );
						} else {
 							myloadLevel();
						}
					}
				}
			}
		} else {
			float proportion1 = (float) Screen.height / (float) loadingImage.height;
			float proportion2 = (float) Screen.width / (float) loadingImage.width;
        
			if (proportion1 < proportion2) {
				myProportion = proportion1;
			} else {
				myProportion = proportion2;
			}
			
			Matrix4x4 matrixBackup = GUI.matrix;
 
			// Turns the spinner by 30 degrees at most every 0.1 s of real time, wrapping at 360.
			if ( savedTime < Time.realtimeSinceStartup )
			{ 
				rotAngle += 30;
				if ( rotAngle >= 360 ) {
                	rotAngle = 0;
                }
             
                savedTime = Time.realtimeSinceStartup + 0.1f; 
            }
            
			Vector2 pivotPoint = new Vector2( Screen.width/2, Screen.height/2);
      
			GUIUtility.RotateAroundPivot(rotAngle, pivotPoint);	
			// Draws the loading image centred at one fifth of its fitted size, rotated by the
			// matrix set just above.
			GUI.DrawTexture( new Rect ( Screen.width/2f - loadingImage.width/2f * myProportion/5, Screen.height/2f - loadingImage.height/2f * myProportion/5, loadingImage.width * myProportion/5, loadingImage.height * myProportion/5), loadingImage);
			
			// Restores the matrix so the rotation does not carry over to later GUI drawing.
			GUI.matrix = matrixBackup;
        }
	}
 
	IEnumerator getRedirect( string url, string query ) {
		// The redirect query is the picture name without "_landscape", so both orientations report
		// the same name.
		query = query.Replace("_landscape", string.Empty);
		
		url = url+"?"+query;
 
		HTTP.Request myURL = new HTTP.Request(url, form);
		myURL.Send();
	
		float myWaitTime = 0;
		while ( (!myURL.isDone && myWaitTime < 5 ) || ( myURL.state != HTTP.RequestState.Done && myWaitTime > 2 && !myURL.isDone && myWaitTime < 5) ) {
			yield return new WaitForEndOfFrame();
			myWaitTime += Time.deltaTime;
		}
	
		// Any other exception or a timeout after 5 seconds just continues or quits without opening
		// anything.
		if ( (myURL.exception != null && !myURL.exception.ToString().Contains("System.Net.Sockets.SocketException: No such host is known")) || !myURL.isDone ) {
			if (prePostAd == "postad") {
				StartCoroutine(QuitWait());
			} else {
				myloadLevel();
			}
		} else if (myURL.exception != null && myURL.exception.ToString().Contains("System.Net.Sockets.SocketException: No such host is known")) {
			// Only the host-not-found socket error opens the URL in the system browser, with "/?"
			// collapsed to "?".
			Application.OpenURL( myURL.uri.ToString().Replace("/?","?") );
					
			if (prePostAd == "postad") {
				StartCoroutine(QuitWait());
			} else {
				myloadLevel();
			}
		} else if (prePostAd == "postad") {
			StartCoroutine(QuitWait());
		} else {
			myloadLevel();
		}
	}
 
	void Update () {
		// Escape, which is the Android back key, leaves the ad the same way the lower button does.
		if( Input.GetKeyUp(KeyCode.Escape) ) {
			if (prePostAd == "postad") {
				StartCoroutine(QuitWait());
			} else {
				myloadLevel();
			}
		}
	}
 
	void OnApplicationPause( bool isPaused ) {
 
		if( !isPaused ) {
			// After resuming, later exits load nextLevel instead of quitting; the URLs chosen in
			// Awake stay as they were.
			prePostAd = "pread";
		}
	}
	
	bool dieApp = false;
	
	IEnumerator QuitWait()
	{
		// dieApp lets only the first call quit; one frame is yielded before Application.Quit.
		if ( !dieApp ) {
			dieApp = true;
			for( int i = 0; i < 1; i++ )
				yield return null; 
			Application.Quit();
		}
	}
	
	void OnApplicationQuit() {
		// In the editors, leaving play mode must not end the editor itself.
		if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor)
			System.Diagnostics.Process.GetCurrentProcess().Kill();
	}
	
	void myloadLevel() {
		if ( GameObject.Find("Loading Indicator") ) {
			GameObject.Find("Loading Indicator").GetComponent<loadingActivityIndicator>().enabled = true;
		}
	
		if ( useOptimizer ) {
			// When the global optimizeAppSlow flag is set, the ad stops drawing while the
			// optimizer loads the level.
			if (GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().optimizeAppSlow) {
				StopShowingPread = true;
			}

			GameObject.Find("Optimize Screen Resolution").GetComponent<OptimizeScreen>().LoadLevelAndOptimize(nextLevel);
		} else {
			if ( GameObject.Find("_KC Global Variable - do not destroy") ) {
				// Without the optimizer the flag is cleared, and the level loads asynchronously.
				GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().optimizeAppSlow = false;
			}
			
			Application.LoadLevelAsync(nextLevel);
		}
	}
	
	bool StopShowingPread;
}
