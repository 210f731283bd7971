/*
 * Shows a panel with quit, more-games and cancel tap areas when Escape is released, and a resume
 * panel when OnApplicationPause is called, unless the social networks menu is active. Start fixes
 * the panel's scale and position once, from the screen size and the chosen anchor flag. While a
 * panel is open, OnGUI can freeze Time.timeScale after saving it, and an optional wide box
 * collider is placed in front of the camera and turned to face it each Update. Each button
 * restores any saved time scale, removes the box and closes its panel.
 */
using UnityEngine;
using System.Collections;

public class quitMenu : MonoBehaviour {
	
	public Texture2D imageBackground;
	/// <summary>
	/// Only one panel opens at a time: Update won't open this one while resumeActive is set, and
	/// the pause handler won't open the resume panel while this is set.
	/// </summary>
	bool quitActive;
	
	public Texture2D imageBackgroundResume;
	bool resumeActive;
	
	float guiRatio;
	float placingx;
	float placingy;	
	
	float sWidth;
	float sHeigth;

	/// <summary>
	/// When several anchor flags are set, the last one in createImage's order wins; with none set,
	/// the panel stays at 0,0.
	/// </summary>
	public bool LeftTop;	
	public bool MiddleTop;	
	public bool RightTop;
	
	public bool LeftMiddle;	
	public bool Middle;	
	public bool RightMiddle;	
	
	public bool LeftBottom;	
	public bool MiddleBottom;
	public bool RightBottom;
	
	/// <summary>
	/// Margins are in background-image pixels and are scaled by myProportion like the image.
	/// </summary>
	public int marginOverall;
	public int marginLeft;	
	public int marginRight;	
	public int marginTop;	
	public int marginBottom;
	
	/// <summary>
	/// Scales the panel relative to half the background texture size; 1 draws it at half the
	/// texture's size before screen scaling.
	/// </summary>
	public float imageSizeLandscape;
	public float imageSizePortrait;
	
	float imageSize;
	
	float myProportion;
	float adX;
	float adY;
	float imageSizeY;
	float imageSizeX;
	public int gotoQuitLevel;
	public bool timeFreeze = true;
	/// <summary>
	/// A freeze request that OnGUI applies on its next pass.
	/// </summary>
	bool setTimeFreeze;
	/// <summary>
	/// GUI.depth value; lower depths draw on top, so this puts the panels above other GUI.
	/// </summary>
	public int setToFront = -2000000;
	
	//RayBanFilterObject
	public bool rayban;
	public GameObject GlobalVariables;
	
	Camera m_Camera;
	public float raybanDistance = 5;
	bool amActive;
	GameObject myContainer;
	
	/// <summary>
	/// The time scale before freezing; 0 means none was saved, and the buttons then leave timeScale
	/// unchanged.
	/// </summary>
	float savedTimeScale;
	
	// Use this for initialization
	void Start ()
    {
		sWidth = Screen.width;
		sHeigth = Screen.height;
		placingx = (sWidth / 2f);
		placingy = (sHeigth / 2f);
		
		if (sWidth > sHeigth)
		{
			imageSize = imageSizeLandscape;
		}
		else
		{
			imageSize = imageSizePortrait;
		}
		
		// The background is fitted by the tighter axis; e.g. a 960×640 screen with a 512×256
		// texture gives diffy 2.5 and diffx 1.875, so 1.875 is used.
		float diffy = ((float)Screen.height / (float)imageBackground.height);
		float diffx = ((float)Screen.width / (float)imageBackground.width);
		imageSizeY = (imageBackground.height / 2f) * imageSize;
		imageSizeX = (imageBackground.width / 2f) * imageSize;
		
		if (diffy < diffx)
		{
			myProportion = diffy;
		}
		else
		{
			myProportion = diffx;
		}
		createImage();
	}
	
	void createImage()
	{	
		if (LeftTop == true)
		{	
			adX = (marginOverall + marginLeft) * myProportion;
			adY = (marginOverall + marginTop) * myProportion;
		}
		
		if (MiddleTop == true)
		{	
			// With a 960 px width, imageSizeX 256 and proportion 1.875, adX = 480 − 240 = 240 and
			// the drawn width is 480, which centres the panel.
			adX = placingx - ((imageSizeX / 2) * myProportion);
			adY = (marginOverall + marginTop) * myProportion;	
		}
		
		if (RightTop == true)
		{	
			adX = sWidth - ((imageSizeX + (marginOverall + marginRight)) * myProportion);
			adY = (marginOverall + marginTop) * myProportion;
		}
		
		if (LeftMiddle == true)
		{
			adX = (marginOverall + marginLeft) * myProportion;
			adY = placingy - ((imageSizeY / 2) * myProportion);
		}
		
		if (Middle == true)
		{	
			adX = placingx - ((imageSizeX / 2) * myProportion);
			adY = placingy - ((imageSizeY / 2) * myProportion);
		}
		
		if (RightMiddle == true)
		{
			adX = sWidth - ((imageSizeX + (marginOverall + marginRight)) * myProportion);
			adY = placingy - ((imageSizeY / 2) * myProportion);
		}
		
		if (LeftBottom == true)
		{	
			adX = (marginOverall + marginLeft) * myProportion;
			adY = sHeigth - ((imageSizeY + (marginOverall + marginBottom)) * myProportion);
		}
		
		if (MiddleBottom == true)
		{	
			adX = placingx - ((imageSizeX / 2) * myProportion);
			adY = sHeigth - ((imageSizeY + (marginOverall + marginBottom)) * myProportion);	
		}
		
		if (RightBottom == true)
		{	
			adX = sWidth - ((imageSizeX + (marginOverall + marginRight)) * myProportion);
			adY = sHeigth - ((imageSizeY + (marginOverall + marginBottom)) * myProportion);
		}
	}
	
	//when application is MOVED out ot focus
	public void OnApplicationPause()
	{	// insert menu pattern
		
		bool socialON = false;
		if (GameObject.Find("Social Networks Menu"))
		{
			socialON = GameObject.Find("Social Networks Menu").GetComponent<socialNetworks>().socialActive;
		}
		
		if (socialON == false && quitActive == false)
		{
			resumeActive = true;
			
			//RayBan Filter?
			if (rayban)
			{	
				RayBanObject();
			}
			
			//time freeze?
			if (timeFreeze)
			{	
				setTimeFreeze = true;
			}
		}
	}
	
	void RayBanObject()
	{
		// Creates the box only if none exists by this name, so repeated openings don't stack
		// boxes.
		if (!GameObject.Find("RayBan Object (Quit Menu)"))
		{
			//get the main cam
			m_Camera = Camera.main;
			
			amActive = true;
		
			//make a container
			myContainer = new GameObject();
			myContainer.name = "RayBan Object (Quit Menu)";
			// A thin 1000×1000 box collider, placed just over 5 units past the camera's near clip
			// plane.
			myContainer.transform.localScale = new Vector3(1000, 1000, 0.1f);
			myContainer.transform.position = this.transform.position;
		
			myContainer.AddComponent<BoxCollider>();
	
			myContainer.transform.position = m_Camera.transform.position;
			myContainer.transform.position += m_Camera.transform.rotation * Vector3.forward * (m_Camera.nearClipPlane + 5.000001f);
		}
	}
	
	void OnGUI()
	{			
		if (quitActive)
		{	
			GUI.depth = setToFront;
			
			//Game close?
			GUI.DrawTexture(new Rect(adX, adY, imageSizeX * myProportion, imageSizeY * myProportion) , imageBackground);
			
			// Invisible buttons. Their offsets scale by myProportion × imageSize, the same factor
			// as half the texture size, so they stay over the drawn panel.
			GUI.color = new Color(1, 1, 1, 0);

			//exit
			if (GUI.Button(new Rect(adX + 8 * myProportion * imageSize, adY + 68 * myProportion * imageSize, 80 * myProportion * imageSize, 56 * myProportion * imageSize), "quit")) 
			{	
				if (savedTimeScale > 0)
				{
					Time.timeScale = savedTimeScale;
				}
				
				setTimeFreeze = false;
				
				//destroy the ray ban object
				amActive = false;
				if (rayban)
				{
					Destroy(myContainer);
				}
				
				quitActive = false;
				Application.LoadLevelAsync(gotoQuitLevel);
			}
			
			//more games
			if (GUI.Button(new Rect(adX + 88 * myProportion * imageSize, adY + 68 * myProportion * imageSize, 80 * myProportion * imageSize, 56 * myProportion * imageSize), "more")) 
			{
				if (savedTimeScale > 0)
				{
					Time.timeScale = savedTimeScale;
				}
				
				setTimeFreeze = false;
				
				//destroy the ray ban object
				amActive = false;
				if (rayban)
				{
					Destroy(myContainer);
				}
				
				quitActive = false;
				StartCoroutine(getRedirect("http://www.adportal.example/android/ad/quit/more_apps.pl?appquitmenu"));
			}
			
			//cancel this
			if (GUI.Button(new Rect(adX + 168 * myProportion * imageSize, adY + 68 * myProportion * imageSize, 81 * myProportion * imageSize, 56 * myProportion * imageSize), "cancel")) 
			{
				if (savedTimeScale > 0)
				{
					Time.timeScale = savedTimeScale;
				}
				
				setTimeFreeze = false;
				
				//destroy the ray ban object
				amActive = false;
				if (rayban)
				{
					Destroy(myContainer);
				}
				
				quitActive = false;
			}
			else if (Time.timeScale > 0)
			{
				//if timefreeze
				savedTimeScale = Time.timeScale;
				if (setTimeFreeze)
				{
					Time.timeScale = 0;
				}
				
			}
		}
		
		if (resumeActive)
		{	
			GUI.depth = setToFront;
			
			GUI.DrawTexture(new Rect(adX, adY, imageSizeX * myProportion, imageSizeY * myProportion) , imageBackgroundResume);
			
			GUI.color = new Color(1, 1, 1, 0.7f);

			//if time freeze
			if (Time.timeScale > 0 && setTimeFreeze)
			{
				savedTimeScale = Time.timeScale;
				if (setTimeFreeze)
				{
					Time.timeScale = 0;
				}
			}
			else if (GUI.Button(new Rect(adX + 49 * myProportion * imageSize, adY + 56 * myProportion * imageSize, 154 * myProportion * imageSize, 51 * myProportion * imageSize), " ")) 
			{	
				if (savedTimeScale > 0)
				{
					Time.timeScale = savedTimeScale;
				}
				
				setTimeFreeze = false;
				
				//RayBanObject
				amActive = false;
				if (rayban)
				{
					Destroy(myContainer);
				}
				
				quitActive = false;
				resumeActive = false;
			}
		}
	}
	
	void Update ()
    {
		// Escape opens the quit panel unless the resume panel or the social menu is up.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			bool socialON = false;
			if (GameObject.Find("Social Networks Menu"))
			{
				socialON = GameObject.Find("Social Networks Menu").GetComponent<socialNetworks>().socialActive;
			}
			
			if (socialON == false && resumeActive == false)
			{
				quitActive = true;

		    	//RayBan Filter?
				if (rayban)
				{	
					RayBanObject();
				}
				
				//time freeze?
				if (timeFreeze)
				{	
					setTimeFreeze = true;
				}
			}
		}
		
		if (amActive)
		{
			//LookAt the quaternion of the main cam forward vector, up vector is cameras up vector now!
			myContainer.transform.LookAt(myContainer.transform.position + m_Camera.transform.rotation * -Vector3.forward, m_Camera.transform.rotation * Vector3.up);
		}
	}
	
	//send url
	IEnumerator getRedirect(string url)
    {
		// Form fields come from the global query when the global object exists; otherwise an empty
		// form is posted.
		WWWForm form = new WWWForm ();
		
	    if (GameObject.Find("_KC Global Variable - do not destroy"))
	   	{
			string postQuery = GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_app_query;
			string[] postArray = postQuery.Split("&"[0]);
	    	foreach(string parameter in postArray) 
			{
			  	string[] parameterSplit = parameter.Split("="[0]);
			  	if (parameterSplit[0] !=string.Empty)
			  	{
				  	form.AddField(parameterSplit[0], parameterSplit[1]);
			  	}
			}
	   	}
	   
		HTTP.Request myURL = new HTTP.Request( url, form );
        myURL.Send( );

		float myWaitTime = 0;
		// Polls for up to 15 s of accumulated frame time.
		while((myURL.isDone == false && myWaitTime < 15) || (myURL.state != HTTP.RequestState.Waiting && myWaitTime > 10 && myURL.isDone == false && myWaitTime < 15))
		{
          yield return new WaitForEndOfFrame();
          myWaitTime += Time.deltaTime;
        }

        // A page opens only when the request finished with an unknown-host socket error; its URI
        // is opened with "/?" turned into "?". On a clean finish, another error or a timeout,
        // nothing opens.
        if( (myURL.exception != null && !myURL.exception.ToString().Contains("System.Net.Sockets.SocketException: No such host is known")) || !myURL.isDone)
        {
        }
		else
		{
			if (myURL.exception != null && myURL.exception.ToString().Contains("System.Net.Sockets.SocketException: No such host is known"))
			{	
				Application.OpenURL(myURL.uri.ToString().Replace("/?","?"));
			}
		}
    }
}
