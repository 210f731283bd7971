/*
 * Prepares pre-ad parameters without sending a request or drawing anything. Awake disables the
 * component on platforms other than the iPhone player and the Windows and macOS editors, and
 * creates an empty form. Start lowercases the app name and picks the ad type "l" or "p" from the
 * screen shape.
 */
using UnityEngine;

public class CalliOsPreAd : MonoBehaviour
{
	public	bool	printDebug;
	
	string 	myProdName;
	
	int		countLoadedPrePostScene;

	public bool isTalking;

	string myPictureName;

	Texture2D preAdImage;
	public Texture2D loadingImage;
	public string myAppName;
	string requestedAdType;
	string myPreADUrl = "http://??????.iphone.adportal.example/games/plists/dynamicPrePlist.pl";
	string myRedirectURL = "http://??????.iphone.adportal.example/games/redirect.pl";
	string myReportAppToOpenUrl = "http://www.adportal-main.example/games/detect.pl";
	string redirectID = string.Empty;
	string preAdEnabled = string.Empty;

	float myProportion = 1;
	
	float calculatePosition;
	
	float rotAngle;
	float savedTime;
	public int nextLevel;
	WWWForm form;
	public string URLpage = "http://www.vendor.example";
	
	void Awake ()
    {
		if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor)
		{
			GetComponent<CalliOsPreAd>().enabled = false;
		}
		
		form = new WWWForm ();
	}
	
	void Start ()
	{
		GetAllParameters();
	}
	
    void GetAllParameters()
    {
        // Only lowercases the name; the ?????? placeholders in the URLs stay as they are.
        myAppName = myAppName.ToLower();
		
		if (printDebug == true)
		{
			Debug.Log("-------GetAllParameters------");
		}
				
		if (printDebug == true)
		{
			Debug.Log("myAppName ===> " + myAppName);
		}
		
		if (printDebug == true)
		{
			Debug.Log("myRedirectURL ===> " + myRedirectURL);
		}
		
		if (printDebug == true)
		{
			Debug.Log("myPreADUrl ===> " + myPreADUrl);
		}
		
		// A square screen counts as portrait.
		if (Screen.width > Screen.height)
		{
			requestedAdType = "l"; // fix height
		}
		else
		{
			requestedAdType = "p"; // fix width
		}
    }
  	
	public static string GetUniqueIdentifier()
	{ 
    	return System.Guid.NewGuid().ToString(); 
  	}
}
