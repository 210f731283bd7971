/*
 * Shows an ad banner on Android unless the app is premium or the current scene is excluded. Start
 * reads the premium flag from the global settings object and creates the banner once. Update then
 * checks every frame: it hides the banner in excluded or ad scenes and otherwise creates it or
 * shows it again. createBanner picks the publisher id and banner size, and for the size-dependent
 * format it uses display metrics read through the Java bridge. One instance survives scene loads,
 * and later copies destroy themselves in Awake.
 */
using UnityEngine;

public class QualatraAdMobAndroidAdapter : MonoBehaviour {

public string adMobPublisherId;
public string adMobPublisherIdAmazon;
public string adMobPublisherIdSamsung;
/// <summary>
/// Each format maps to one banner size in createBanner, except the last, which chooses between the
/// phone banner and the smart banner by the physical screen size.
/// </summary>
public enum bannerFormat {phone320x50, tablet300x250, tablet468x60, tablet728x90, smartBanner, qualatraSmartBanner};
[SerializeField]
public AdMobAdPlacement placement = AdMobAdPlacement.BottomCenter;
public bannerFormat selectedBanner;
/// <summary>
/// Start and Update both check this, so they create the banner only once per instance.
/// </summary>
private bool _bannerCreated = false;
/// <summary>
/// Scene build indices where the banner stays hidden, compared against Application.loadedLevel.
/// </summary>
public int[] dontShowBannerOnLevel;
/// <summary>
/// Stays false unless Start finds the global settings object; while it is true, Update does
/// nothing.
/// </summary>
private bool premiumApp = false;

#region Properties
 
	/// <summary>
	/// Set by DisplayMetricsAndroid; they stay zero on other platforms.
	/// </summary>
	public static float Density { get; protected set; }
	public static int DensityDPI { get; protected set; }
	public static int HeightPixels { get; protected set; }
	public static int WidthPixels { get; protected set; }
	public static float ScaledDensity { get; protected set; }
	public static float XDPI { get; protected set; }
	public static float YDPI { get; protected set; }
     
#endregion

void Awake(){
	Object[] aMobObject = FindSceneObjectsOfType(GetType());
    // A copy found next to an existing instance removes its own object, so the first banner
    // manager is the one that persists.
    if (aMobObject.Length >= 2) Destroy(this.gameObject);
}

    // Use this for initialization
    void Start () {
        DontDestroyOnLoad(this.gameObject);
        // Without the global settings object the component behaves as in a free app.
        if(GameObject.Find("_KC Global Variable - do not destroy")) premiumApp = GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().premiumApp;
        if (_bannerCreated == false && premiumApp == false){
            bool showBanner = true;
            for (int i = 0; i < dontShowBannerOnLevel.Length; i++){
                if (dontShowBannerOnLevel[i] == Application.loadedLevel) showBanner = false;
            }
            // Scenes named VideoAd and PrePostAd never get a banner at start, and Update keeps
            // them hidden too.
            if (Application.loadedLevelName != "VideoAd" && Application.loadedLevelName != "PrePostAd" && showBanner){
                createBanner();
                _bannerCreated = true;
            }
        }
    }
	
    public void createBanner(){
        if(adMobPublisherId == string.Empty){
            Debug.LogWarning("NO PUBLISHER ID FOR ADMOB BANNER ANDROID FOUND!!!! - Setting id to standard id.");
            adMobPublisherId = "YOUR_ADMOB_PUBLISHER_ID";
        }
        #region Exchange of ID for Amazon and Samsung
        // Store-specific ids replace the default when the build id contains "amazon" or "samsung".
        // If both match, the Samsung id wins because it is checked last. Without the global settings
        // object the default id stays.
        if(adMobPublisherIdAmazon != string.Empty && GameObject.Find("_KC Global Variable - do not destroy") && GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_app_build_id.Contains("amazon")){
            adMobPublisherId = adMobPublisherIdAmazon;
        }
        if(adMobPublisherIdSamsung != string.Empty && GameObject.Find("_KC Global Variable - do not destroy") && GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_app_build_id.Contains("samsung")){
            adMobPublisherId = adMobPublisherIdSamsung;
        }
        #endregion
        // init runs on every createBanner call, before any banner is built.
        AdMobAndroid.init(""+adMobPublisherId);
        
        // The banner starts hidden; Update calls hideBanner(false) on a later frame unless the
        // scene is excluded.
        AdMobAndroid.hideBanner(true);
        if(selectedBanner == bannerFormat.phone320x50){
            AdMobAndroid.createBanner(AdMobAndroidAd.BANNER, placement);
        }
        if(selectedBanner == bannerFormat.tablet300x250){
            AdMobAndroid.createBanner(AdMobAndroidAd.IAB_MRECT, placement);
        }
        if(selectedBanner == bannerFormat.tablet468x60){
            AdMobAndroid.createBanner(AdMobAndroidAd.IAB_BANNER, placement);
        }
        if(selectedBanner == bannerFormat.tablet728x90){
            AdMobAndroid.createBanner(AdMobAndroidAd.IAB_LEADERBOARD, placement);
        }
        if(selectedBanner == bannerFormat.smartBanner){
            AdMobAndroid.createBanner(AdMobAndroidAd.SMART_BANNER, placement);
        }
        if(selectedBanner == bannerFormat.qualatraSmartBanner){
            DisplayMetricsAndroid();
            // Physical size in inches is pixels divided by dots per inch. A 1920x1080 landscape
            // screen at 440 dpi on both axes measures about 4.36 by 2.45 inches, a diagonal near
            // 5.0, so it gets the phone banner, while a 10-inch tablet gets the smart banner.
            // Portrait screens, and other platforms where the metrics stay zero, always get the
            // smart banner.
            float sizeX = WidthPixels / XDPI;
            float sizeY = HeightPixels / YDPI;
            if (WidthPixels >  HeightPixels){
                if (Mathf.Sqrt(Mathf.Pow(sizeX, 2) + Mathf.Pow(sizeY, 2)) < 6.5f){
                    AdMobAndroid.createBanner(AdMobAndroidAd.BANNER, placement);
                }
                else{
                    AdMobAndroid.createBanner(AdMobAndroidAd.SMART_BANNER, placement);
                }
            }
            else{
                AdMobAndroid.createBanner(AdMobAndroidAd.SMART_BANNER, placement);
            }
        }
    }

    // Update is called once per frame
    void Update () {
        // The object persists across scene loads, so this per-frame check makes the banner follow
        // scene changes by hiding, creating or showing it.
        if (premiumApp == false){
            bool doNotShowBanner = false;
            for (int i = 0; i < dontShowBannerOnLevel.Length; i++){
                if (dontShowBannerOnLevel[i] == Application.loadedLevel){
                    AdMobAndroid.hideBanner(true);
                    doNotShowBanner = true;
                }
            }
            if (Application.loadedLevelName == "VideoAd" || Application.loadedLevelName == "PrePostAd"){
                doNotShowBanner = true;
                // In ad scenes a banner that was never created is left alone and is not created.
                if (_bannerCreated == true) AdMobAndroid.hideBanner(true);
            }
            if (_bannerCreated == false && doNotShowBanner == false) 
            {
                createBanner();
                _bannerCreated = true;
            }
            else if (_bannerCreated == true && doNotShowBanner == false){
                AdMobAndroid.hideBanner(false);
            }
        }
    }

    /// <summary>
    /// Copies the default display's metrics into the static properties and returns without changes
    /// off Android. The using blocks release each Java reference after the values are copied.
    /// </summary>
    void DisplayMetricsAndroid(){
        if (Application.platform != RuntimePlatform.Android)
            return;

        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaClass metricsClass = new AndroidJavaClass("android.util.DisplayMetrics"))
        using (AndroidJavaObject metrics = new AndroidJavaObject("android.util.DisplayMetrics"))
        using (AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
        using (AndroidJavaObject windowManager = activity.Call<AndroidJavaObject>("getWindowManager"))
        using (AndroidJavaObject display = windowManager.Call<AndroidJavaObject>("getDefaultDisplay"))
        {
            // getMetrics fills the passed object in place, so its fields are read afterwards.
            display.Call("getMetrics", metrics);

            Density = metrics.Get<float>("density");
            DensityDPI = metrics.Get<int>("densityDpi");
            HeightPixels = metrics.Get<int>("heightPixels");
            WidthPixels = metrics.Get<int>("widthPixels");
            ScaledDensity = metrics.Get<float>("scaledDensity");
            XDPI = metrics.Get<float>("xdpi");
            YDPI = metrics.Get<float>("ydpi");
        }
    }
}
