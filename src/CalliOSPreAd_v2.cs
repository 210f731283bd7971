/*
 * Shows a full-screen ad image before the next level loads. Awake fills in default identifiers and
 * makes sure a persistent global-variables object exists. Start picks a landscape or portrait ad
 * type and puts the letters-only app name into the endpoint URLs, then GetMyAppInfos checks the
 * server, builds the query and starts CalliOSPreAd and the open-report coroutine. CalliOSPreAd
 * posts the query and loads the response as the ad texture, which OnGUI draws once frame timing
 * settles, with a spinning loader until then. Tapping the ad's upper area follows the redirect;
 * its lower area, failures and opt-outs call myloadLevel.
 */
using UnityEngine;
using System.Collections;

public class CalliOSPreAd_v2 : MonoBehaviour
{
	public	bool	printDebug;
	bool	dieApp;
	
	string 	myProdName;
	string 	myAppNativeInfos;
	/// <summary>
	/// Pairs of key=value joined by '&amp;'. CalliOSPreAd splits it into form fields, so each
	/// non-empty pair needs an '=' or the read of parameterSplit[1] throws, and a value containing
	/// '=' keeps only its part before the next '='.
	/// </summary>
	string 	postQuery;

	/// <summary>
	/// GetAllParameters replaces the ?????? placeholder here and in the other two ad URLs with the
	/// cleaned app name, giving each app its own host.
	/// </summary>
	string myCheckUrl = "http://??????.iphone.adportal.example/games/ad/pread/check.pl";
	string myPreADUrl = "http://??????.iphone.adportal.example/games/ad/pread/pread.pl";

	string myPictureName;
	/// <summary>
	/// Scale from image pixels to screen pixels; OnGUI recomputes it each frame for the ad or the
	/// loader.
	/// </summary>
	float myProportion = 1;
	/// <summary>
	/// Counts OnGUI calls made after the ad texture exists; the ad shows only once this passes 10.
	/// </summary>
	int waitFrames = 0;
	
	public GameObject GlobalVariables;
	Texture2D preAdImage;
	public Texture2D loadingImage;
	public string myAppName;
	public string myAppVersion;
	/// <summary>
	/// "l" or "p", sent to the ad server as r_adtype.
	/// </summary>
	string requestedAdType;
	public string myBundleIdentifierIphone;
	public string myBundleVersion;
	public int myBundleVersionCode;
	float calculatePosition;
	float rotAngle;
	/// <summary>
	/// Real-time deadline for the next loader rotation step.
	/// </summary>
	float savedTime;
	public int nextLevel;
	/// <summary>
	/// Created in Awake and filled by CalliOSPreAd; getRedirect posts the same fields again.
	/// </summary>
	WWWForm form;
	public bool premiumApp;
	public bool dontShowPrePostAd;
	public bool testWithWindowsEditor;
	public string URLpage = "http://www.vendor.example";
	/// <summary>
	/// Set by myloadLevel when the optimizer flags the app as slow; it hides the ad while the level
	/// loads.
	/// </summary>
	bool StopShowingPread = false;
	/// <summary>
	/// Latches once the ad has shown, so a later slow frame does not bring the loader back.
	/// </summary>
	bool preadAlreadyShown = false;
	string myRedirectURL = "http://??????.iphone.adportal.example/games/ad/pread/redirect.pl";
	string myReportAppToOpenUrl = "http://www.adportal-main.example/games/detect.pl";

	private string prePostAd = "pread";
	private string myQuery = string.Empty;

	public bool useOptimizer = true;

	void Awake ()
    {
		// Disables the component on Android, and in the Windows editor unless
		// testWithWindowsEditor is set; a disabled component gets no Start or OnGUI calls, so no
		// request is sent.
		if (Application.platform == RuntimePlatform.Android || 
      	!testWithWindowsEditor && Application.platform == RuntimePlatform.WindowsEditor)
		{
			enabled = false;
			return;
    	}

		if (printDebug == true)
		{
			Debug.Log("-------START CAlliOSPreAd_v2------");
		}
		
		form = new WWWForm ();
		
		// Empty Inspector fields get placeholder values and a warning, so URL and query building
		// always have something to use.
		if (myBundleIdentifierIphone == string.Empty)
		{
			Debug.LogWarning ("NO myBundleIdentifierIphone in CalliOSPreAd_v2.cs FOUND!!!! - Setting id to standard id.");
			if (myBundleIdentifierIphone == string.Empty)
			{
				myBundleIdentifierIphone = "ch.qualatra.gadgets.test";
			}
		}
		
		if (myAppVersion == string.Empty)
		{
			Debug.LogWarning ("NO myAppVersion in CalliOSPreAd_v2.cs FOUND!!!! - Setting id to standard id.");
			myAppVersion = "1.0";
		}
		
		if (myBundleVersion == string.Empty)
		{
			Debug.LogWarning ("NO myBundleVersion in CalliOSPreAd_v2.cs FOUND!!!! - Setting id to standard id.");
			if (myBundleVersion == string.Empty)
			{
				myBundleVersion = "1.0";
			}
		}
		
		if (myAppName == string.Empty)
		{
			Debug.LogWarning ("NO myAppName in CalliOSPreAd_v2.cs FOUND!!!! - Setting id to standard id.");
			if (myAppName == string.Empty)
			{
				myAppName = "Test";
			}
		}
		
		// Other scripts and later code find this object only by its exact name. It is created from
		// the GlobalVariables prefab the first time and kept across level loads, so later scenes
		// reuse it.
		GameObject foundObject = GameObject.Find("_KC Global Variable - do not destroy");
		
		if (!foundObject)
		{
			foundObject  = (GameObject) Instantiate(GlobalVariables);
			foundObject.name = "_KC Global Variable - do not destroy";
			DontDestroyOnLoad(foundObject);
		}
	}
	
	void Start ()
    {
		// Turns the scene's loading indicator off while the ad or this component's spinner is on
		// screen; myloadLevel turns it back on.
		if (GameObject.Find ("Loading Indicator"))
		{
			GameObject.Find ("Loading Indicator").GetComponent<loadingActivityIndicator>().enabled = false;
		}
		
		if (printDebug == true)
		{
			Debug.Log("-------GetAllParameters------");	
		}

		// Orientation is judged once, from the screen size at Start; a square screen counts as
		// portrait.
		if (Screen.width > Screen.height)
		{
			requestedAdType = "l"; // fix height
		
		}
		else
		{
			requestedAdType = "p"; // fix width
		}

		// Must run before GetMyAppInfos, because it puts the app name into the URLs that the
		// coroutine requests.
		GetAllParameters();
		StartCoroutine(GetMyAppInfos());
	}
	
    void GetAllParameters()
    {
        // Lowercases the name and removes everything except a to z, so "My Game 2" becomes
        // "mygame" before it goes into the host names.
        myAppName = myAppName.ToLower();
		myAppName = System.Text.RegularExpressions.Regex.Replace(myAppName, "[^a-z]+", string.Empty);

		myPreADUrl = myPreADUrl.Replace ("??????", myAppName);
		myRedirectURL = myRedirectURL.Replace ("??????", myAppName);
		myCheckUrl = myCheckUrl.Replace ("??????", myAppName);
		
		// Records the premium flag on the global object for other scripts; CalliOSPreAd also skips
		// the ad for premium apps.
		if (premiumApp)
	   	{
		   GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().premiumApp = true; 
	   	} 
    }
	
	IEnumerator GetMyAppInfos()
	{	
		if (printDebug == true)
		{
			Debug.Log("--------GetMyAppInfos()");
		}
	
		string myAppList = string.Empty;
		string myIconName = string.Empty;
		
		if (printDebug == true)
		{
			Debug.Log("myCheckUrl ===> " + myCheckUrl);
		}

		// Plain GET to the check endpoint.
		HTTP.Request myAppListResult = new HTTP.Request( "GET", myCheckUrl );
        myAppListResult.Send( );
		
		// Polls once per frame until the request is done or 7 s of accumulated frame time pass;
		// the second clause can only be true when the first is.
		float myWaitTime = 0;
		while((myAppListResult.isDone == false && myWaitTime < 7) || (myAppListResult.state != HTTP.RequestState.Waiting && myWaitTime > 2 && myAppListResult.isDone == false && myWaitTime < 7))
		{
          yield return new WaitForEndOfFrame();
          myWaitTime += Time.deltaTime;
        }
		
        // A timeout, an exception, or a body that looks like an HTML or "Not Found" page counts as
        // a failure: no ad is asked for, and CalliOSPreAd loads the next level once the query
        // below is built.
        if( myAppListResult.exception != null || !myAppListResult.isDone || (myAppListResult.response.Text.Contains("html")) || (myAppListResult.response.Text.Contains("Not Found")))
        {
			if (printDebug == true)
			{
				Debug.Log("xxxxxxxxxxxxxx Connection Problem! Load Level");
			}
			
			dontShowPrePostAd = true;
        }
		else
		{
			if (printDebug == true)
			{
				Debug.Log("Connection is OK!!!!!!!");
			}
			
			if (myAppListResult.response.Text != string.Empty || myAppListResult.response.Text != null )
			{
				if (printDebug == true)
				{
					Debug.Log("APPLIST==>> " + myAppListResult.response.Text);
				}
				myAppList = myAppListResult.response.Text.ToString();
			}
			else
			{
				if (printDebug == true)
				{
					Debug.Log("!!! Connection OK but wrong answer! Check the Result!");
				}
			}
		}
		
		//Calcutale the GET PARs
		string queryParameters = string.Empty;
		
		if (printDebug == true)
		{
			Debug.Log("global_app_query ====" + queryParameters);
		}
		
		// This value is replaced by CalliOSPreAd with the full postQuery shortly after.
		GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_app_query = queryParameters;
		// The app_ver field carries the bundle identifier, not the version string.
		postQuery = queryParameters + "&app_ver=" + myBundleIdentifierIphone + "&r_adtype=" + requestedAdType;
		
		if (printDebug == true)
		{
			Debug.Log("**********************************************");
			Debug.Log("postQuery = " + postQuery);
			Debug.Log("global_app_query = " + GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_app_query);
			Debug.Log("global_app_name = " + GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_app_name);
			Debug.Log("**********************************************");
		}
		
		// With empty queryParameters and myIconName, this gives "app_name=<name>&app_ver=<bundle
		// id>&r_adtype=<l|p>".
		postQuery = "app_name=" + myAppName + myIconName + postQuery;
		
		if (printDebug == true)
		{	
			Debug.Log("1-postQuery==========>>" + postQuery);
		}
		
		yield return new WaitForEndOfFrame();
		
		// Publishes the cleaned name and the bundle id on the global object for other scripts.
		GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_app_name = myAppName;
		GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_app_build_id = myBundleIdentifierIphone;
		
		// CalliOSPreAd sets global_app_query before its first yield, so the report coroutine
		// started next already reads the full postQuery.
		StartCoroutine(CalliOSPreAd());
		StartCoroutine(ReportAppOpenToQualatra());	   
	}
	
	IEnumerator CalliOSPreAd()
	{
		if (printDebug == true)
		{
			Debug.Log("-----------IEnumerator CalliOSPreAd()-----------");
		}
		
 		if (printDebug == true)
		{
			Debug.Log("-----------postQuery for EDITOR ----------- " + postQuery);
		}

		// quitMenu's redirect also reads this value as its form fields.
		GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_app_query = postQuery;
		 
		// Premium apps, a failed check and the dontShowPrePostAd opt-out all go straight to the
		// next level without asking for an ad.
		if (premiumApp || dontShowPrePostAd)
		{
			myloadLevel();
			yield break;
		}
		
		// For example, "app_name=game&app_ver=id&r_adtype=p" becomes the three form fields
		// app_name, app_ver and r_adtype; "&"[0] is the char '&'.
		string[] postArray = postQuery.Split("&"[0]);
	    foreach(string parameter in postArray) 
		{
			string[] parameterSplit = parameter.Split("="[0]);
			if (parameterSplit[0] != string.Empty)
			{	
				form.AddField(parameterSplit[0], parameterSplit[1]);
			}
		}

		if (printDebug == true)
		{
			Debug.Log("---------------> get the site");
		}

	  	// Passing the form makes this a POST to the ad endpoint.
	  	HTTP.Request myURL = new HTTP.Request( myPreADUrl, form );
        myURL.Send( );

		float myWaitTime = 0;
		while(!premiumApp && !dontShowPrePostAd && ((myURL.isDone == false && myWaitTime < 7) || (myURL.state != HTTP.RequestState.Waiting && myWaitTime > 2 && myURL.isDone == false && myWaitTime < 7)))
		{
          yield return new WaitForEndOfFrame();
          myWaitTime += Time.deltaTime;
        }
		
        // A usable response is the image bytes. Errors, timeouts, HTML or "Not Found" bodies, and
        // bodies of 50 characters or fewer count as no ad.
        if( myURL.exception != null || !myURL.isDone || myURL.response.Text.Contains("html") || myURL.response.Text.Contains("Not Found") || myURL.response.Text == null || myURL.response.Text.Length <= 50)
        {
			if (printDebug == true)
			{
				Debug.Log("---------------> nothing found");
			}
			myloadLevel();	
        }
		else
		{
			if (printDebug == true)
			{
				Debug.Log("---------------> i have the site");
			}
				
			// Keeps the last path segment of the request URI; for ".../pread/pread.pl" the start
			// index is after the last '/' and the length is the count of characters after it,
			// giving "pread.pl". getRedirect sends it as its query.
			myPictureName = myURL.uri.OriginalString;
			int cutIndex = myPictureName.Length - (myPictureName.LastIndexOf("/") + 1);
			myPictureName = myPictureName.Substring(myPictureName.LastIndexOf("/") + 1, cutIndex);
			// The 320×480 size is only a starting size; LoadImage resizes the texture to the
			// decoded image.
			preAdImage = new Texture2D(320, 480, TextureFormat.RGB24, false);
			preAdImage.LoadImage(myURL.response.Bytes);

			// With the optimizer, the next level's load is handed to OptimizeScreen right away,
			// while OnGUI keeps drawing the ad.
			if (useOptimizer)
			{
				GameObject.Find ("Optimize Screen Resolution").GetComponent<OptimizeScreen>().LoadLevel(nextLevel);
			}
		}
	}
	
	void OnGUI() 
   	{
		GUI.depth = 0;
		if (preAdImage)
		{
			// Frames are counted only after the texture exists, so the 10-frame wait starts when
			// the ad arrives.
			waitFrames++;
		}
		
		// As in CallJavaBridge: the ad shows after more than 10 frames with a smooth delta under
		// 0.1 s, and once shown it stays; until then the loader spins.
		if (preAdImage && ((Time.smoothDeltaTime < 0.1f && waitFrames > 10) || preadAlreadyShown))
		{
			preadAlreadyShown = true;
			savedTime = 0;
			if (!StopShowingPread)
			{
				// ScaleToFit keeps the image's aspect ratio, leaving bars on the longer screen
				// side.
				GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), preAdImage, ScaleMode.ScaleToFit, false);
				
				// In landscape the top half opens the advertiser page; in portrait the image rows
				// above 415 (scaled) do. The rest continues to the level.
				float topEnd = Screen.height / 2;
				float bottomStart = Screen.height / 2;
				if (Screen.width <= Screen.height)
				{
					// Example: a 640×960 screen and a 320×480 image give a proportion of 2 and a
					// calculatePosition of 480 − 240×2 = 0, so topEnd is 830 and bottomStart is
					// 832.
					myProportion = Mathf.Min((float)Screen.height / preAdImage.height, (float)Screen.width / preAdImage.width);
					calculatePosition = Screen.height / 2 - (preAdImage.height / 2 * myProportion);
					topEnd = calculatePosition + 415 * myProportion;
					bottomStart = calculatePosition + 416 * myProportion;
				}
				
				// Fully transparent, so the two buttons act only as tap zones over the image.
				GUI.color = new Color(1, 1, 1, 0.0f);
				if (GUI.Button(new Rect(0, 0, Screen.width, topEnd), "1 Button"))
				{
					// The picture name taken from the ad request becomes the redirect's query.
					StartCoroutine(getRedirect(myRedirectURL, myPictureName));
				}
				if (GUI.Button(new Rect(0, bottomStart, Screen.width, Screen.height), "2 Button"))
				{
					myloadLevel();
				}
			}
		}
		else
		{
			// The loader, at one fifth of the size that fits the screen, steps 30 degrees every
			// 0.1 s of real time.
			myProportion = Mathf.Min((float)Screen.height / loadingImage.height, (float)Screen.width / loadingImage.width);
			if (savedTime < Time.realtimeSinceStartup)
			{
				rotAngle = (rotAngle + 30) % 360;
				savedTime = Time.realtimeSinceStartup + 0.1f;
			}
			
			// The matrix is restored so the rotation does not carry over to other GUI drawn
			// afterwards.
			Matrix4x4 matrixBackup = GUI.matrix;
			GUIUtility.RotateAroundPivot(rotAngle, new Vector2(Screen.width / 2, Screen.height / 2));
			GUI.DrawTexture(new Rect(Screen.width / 2f - loadingImage.width / 2f * myProportion / 5, Screen.height / 2f - loadingImage.height / 2f * myProportion / 5, loadingImage.width * myProportion / 5, loadingImage.height * myProportion / 5), loadingImage);
			GUI.matrix = matrixBackup;
		}
   	}
	
	IEnumerator getRedirect(string url, string query)
    {
		// For example, "ad_landscape.png" becomes "ad.png", so both orientations report the same
		// name.
		query = query.Replace("_landscape", string.Empty);
		url = url + "?" + query;
		// Posts the same form fields that the ad request sent, to url?query.
		HTTP.Request myURL = new HTTP.Request( url, form );
        myURL.Send( );

		float myWaitTime = 0;
		// Same polling as the other requests, with a 5 s limit.
		while((myURL.isDone == false && myWaitTime < 5) || (myURL.state != HTTP.RequestState.Waiting && myWaitTime > 2 && myURL.isDone == false && myWaitTime < 5))
		{
          yield return new WaitForEndOfFrame();
          myWaitTime += Time.deltaTime;
        }
		
		if (printDebug == true)
		{
			Debug.Log("PREAD YES DOWNLOAD--------------------------------. myURL.uri.ToString() === >>> " + myURL.uri.ToString());
		}
		
        // Goes on only when the request finished with no error, or with only an unknown-host
        // socket error. On a timeout or any other error nothing happens and the ad stays up for
        // another tap.
        if( (myURL.exception != null && !myURL.exception.ToString().Contains("System.Net.Sockets.SocketException: No such host is known")) || !myURL.isDone)
        {
        }
		else
		{
			string itunesURL = myURL.uri.ToString();
			// Opens the request's URI outside the app, then moves on to the next level.
			Application.OpenURL(itunesURL);

			myloadLevel();	
		}
    }

	public static string GetUniqueIdentifier()
	{ 
    	// Returns a new random GUID on each call. It is stored once in PlayerPrefs by
    	// ReportAppOpenToQualatra.
    	return System.Guid.NewGuid().ToString(); 
  	}
  	
	void myloadLevel()
	{
		// Brings back the indicator that Start turned off, for the length of the level load.
		if (GameObject.Find ("Loading Indicator"))
		{
			GameObject.Find ("Loading Indicator").GetComponent<loadingActivityIndicator>().enabled = true;
		}

		// With the optimizer, a slow-app flag hides the ad while OptimizeScreen loads the level.
		// Without it, the flag is cleared and the level loads asynchronously.
		if (useOptimizer)
		{
			if (GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().optimizeAppSlow == true)
			{	
				StopShowingPread = true;
			}
			
			GameObject.Find ("Optimize Screen Resolution").GetComponent<OptimizeScreen>().LoadLevelAndOptimize(nextLevel);
		}
		else
		{	
			if (	GameObject.Find("_KC Global Variable - do not destroy") != null)
			{	
		   		GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().optimizeAppSlow = false;
			}
			
			Application.LoadLevelAsync(nextLevel);
		}
	}
		
	IEnumerator ReportAppOpenToQualatra()
	{
		if (printDebug == true)
		{
			Debug.Log("------------------ReportAppOpenToQualatra() ");
		}
		
		if (printDebug == true)
		{
			Debug.Log("app_id=>" + myAppName);
		}
		
		// myUI holds the stored device id; myFirstConnection becomes "1" once a report gets "OK"
		// back.
		string myUniqueIdentifier = PlayerPrefs.GetString("myUI");
		string myFirstConnection = PlayerPrefs.GetString("myFirstConnection");
		
		// An id shorter than 10 characters counts as missing. It is then taken from a user_id pair
		// in the global query, or made as a new GUID, and saved so later launches reuse it.
		if (myUniqueIdentifier == string.Empty || myUniqueIdentifier.Length < 10)
		{
			if (printDebug == true)
			{
				Debug.Log("11111111111. global_app_query ===> " + GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_app_query);
				Debug.Log("22222222222. postQuery ===> " + postQuery);
			}
			if (GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_app_query.Contains("user_id"))
			{
				string myList = GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_app_query;
				string[] queryArray = myList.Split("&"[0]);
				foreach(string parameter in queryArray) 
				{
			   		string[] parameterSplit = parameter.Split("="[0]);
			   		if (parameterSplit[0] == "user_id")
			   		{
				  		myUniqueIdentifier = parameterSplit[1];
			   		}
				}
				
				if (printDebug == true)
				{
					Debug.Log("1. reportAppToOpen ============ " + myUniqueIdentifier);
				}
			}
			else
			{
				myUniqueIdentifier = GetUniqueIdentifier();
				if (printDebug == true)
				{
					Debug.Log("2. reportAppToOpen ============ " + myUniqueIdentifier);
				}
			}
			
			if (printDebug == true)
			{
				Debug.Log("3. reportAppToOpen ============ " + myUniqueIdentifier);
			}
			
			PlayerPrefs.SetString("myUI", myUniqueIdentifier);
		}
		
		// Reports only until the server has once answered exactly "OK"; an empty or "0" value
		// means not yet reported. The URL gets "?isu=<id>&app_id=<name>" added.
		if (myFirstConnection == string.Empty || myFirstConnection == "0")
		{
			myReportAppToOpenUrl = myReportAppToOpenUrl +
									"?isu=" + myUniqueIdentifier +
									"&app_id=" + myAppName;

			if (printDebug == true)
			{
				Debug.Log("myReportAppToOpenUrl=>" + myReportAppToOpenUrl);
			}
	
			HTTP.Request myReportURL = new HTTP.Request( "GET", myReportAppToOpenUrl );
			myReportURL.Send( );
		
			float myWaitTime = 0;
			while((myReportURL.isDone == false && myWaitTime < 7) || (myReportURL.state != HTTP.RequestState.Waiting && myWaitTime > 2 && myReportURL.isDone == false && myWaitTime < 7))
			{
				yield return new WaitForEndOfFrame();
				myWaitTime += Time.deltaTime;
			}
		
			if (myReportURL.exception != null || !myReportURL.isDone)
			{
				if (printDebug == true)
				{
					Debug.Log("Connection Problem! Next time new try!");
				}
				
				// "0" makes the next launch try the report again.
				PlayerPrefs.SetString("myFirstConnection", "0");
			}
			else 
			{
				if (myReportURL.response.Text == "OK")
				{
					if (printDebug == true)
					{
						Debug.Log("Connection OK");
					}
				
					PlayerPrefs.SetString("myFirstConnection", "1");
				}
				else
				{
					if (printDebug == true)
					{
						Debug.Log("Connection OK but wrong answer! Result must be 'OK'!");
					}
					PlayerPrefs.SetString("myFirstConnection", "0");
				}
			}
		}
	}
}
