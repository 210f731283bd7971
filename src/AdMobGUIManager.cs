/*
 * Unity component that holds settings for an ad banner: screen orientation, per-device publisher
 * IDs, which banner sizes to use, where on screen to place it, margins and which levels skip it.
 * It declares only fields and no methods, so the public ones are set in the Unity inspector.
 */
using UnityEngine;



public class AdMobGUIManager : MonoBehaviour {
	
	public bool isLandscape = true;
	public bool bannerOnBottom = false;

	public string publisherIdIphone;
	public string publisherIdIpad;
	
	public bool autoRotationAd = false;
	
	private string requestedAdType;
	
	public string adMobPubliserId;
	
	private bool _bannerCreated = false;
	
	private int _bannerType;
	
	
	private float guiRatio;
	
	//position of Banner
	private float placingx;
	private float placingy;
	
	//additional size parameters
	private float sWidth;
	private float sHeigth;
	
	//additional image size parameters aDDITIONAL
	private float sWidthBanner;
	private float sHeigthBanner;
	
	/// <summary>
	/// Each size is its own independent flag; nothing in this class ties them together.
	/// </summary>
	public bool Ipad_320x250 = false;
	public bool Ipad_468x60 = false;
	public bool Ipad_728x90 = false;
	
	public bool Iphone_320x50 = false;
	
	public bool fullBannerLandscape = false;
	public bool fullBannerPortrait = false;
	
	//Placing for our banner
	public bool LeftTop = false;
	public bool MiddleTop = false;
	public bool RightTop = false;
	public bool LeftMiddle = false;
	public bool Middle = false;
	public bool RightMiddle = false;
	public bool LeftBottom = false;
	public bool MiddleBottom = false;
	public bool RightBottom = false;
	
	/// <summary>
	/// All margins default to zero; marginOverall sits beside the four per-side values.
	/// </summary>
	public int marginOverall = 0;
	public int marginLeft = 0;
	public int marginRight = 0;
	public int marginTop = 0;
	public int marginBottom = 0;

	//Additional other Parameters
	public float imageSize;
	
	private float myProportion;
	
	public int[] dontShowBannerOnLevel;	
}
