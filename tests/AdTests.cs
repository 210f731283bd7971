/*
 * Drive the start's scenes through Scene, Levels and Host and check the ad and menu scripts by
 * what they draw, open, load and store: the Android and iOS pre-ads and exit ad, the promo icon,
 * the quit and resume panels, the AdMob banner, the loading spinner, the resolution optimizer and
 * the social button. Tests begin with Scene.Start, whose callback builds or adds objects for each
 * level loaded, and setUp hooks run inside that callback. Assertions read Host.drawn, Host.opened,
 * Host.quitRequests and the global object after frames driven by Host.Frame, Host.Frames or
 * Scene.Until.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class AdTests {
	/// <summary>
	/// Name of the global object that every lookup here finds by name; renaming it, as one banner
	/// test does, hides it from those lookups.
	/// </summary>
	const string Global = "_KC Global Variable - do not destroy";

	/// <summary>The start's level 0 with the platform's pre-ad, which setUp may change before Awake.</summary>
	static T PreAd<T>(RuntimePlatform platform, Action<T> setUp) where T : MonoBehaviour {
		// Builds every level the start loads, but only on level 0 is the hook given the Pre Ad
		// component, so later loads such as level 16 are built without it.
		Scene.Start(level => {
			Levels.Build(level);
			if (level == 0 && setUp != null) setUp(GameObject.Find("Pre Ad").GetComponent<T>());
		}, 0, platform, true);
		// Found again after Start returns, so the caller gets the component as setUp left it.
		return GameObject.Find("Pre Ad").GetComponent<T>();
	}

	static CallJavaBridge AndroidAd(Action<CallJavaBridge> setUp = null) { return PreAd(RuntimePlatform.Android, setUp); }

	static CalliOSPreAd_v2 IosAd(Action<CalliOSPreAd_v2> setUp = null) { return PreAd(RuntimePlatform.IPhonePlayer, setUp); }

	/// <summary>
	/// True when some drawn texture has the given width and is stretched over the whole screen
	/// width; 480 is the width of the landscape placeholder AdServer returns for r_adtype=l, and
	/// 320 the width of the portrait one.
	/// </summary>
	static bool AdShown(int width) { return Host.drawn.Any(d => d.texture && d.texture.width == width && d.rect.width == Screen.width); }

	static GlobalVariables Globals() { return GameObject.Find(Global).GetComponent<GlobalVariables>(); }

	[Fact]
	public void AndroidPreAdShowsTheAdThenTheBottomTapLoadsTheNextLevel() {
		AndroidAd();
		Host.Frame();
		Assert.Equal(0, Application.loadedLevel);
		Scene.Until(() => AdShown(480));
		// While the ad shows, a level load is already pending behind it and the screen is kept
		// awake.
		Assert.True(Application.isLoadingLevel && Application.loadedLevel == 0);
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		// A tap low on the screen (y 400) skips, finishing the pending load of the menu level 16
		// and recording that the pre-ad ran.
		Host.Click(480, 400);
		Scene.Until(() => Application.loadedLevel == 16);
		Assert.Equal("pread", Globals().global_postpread);
	}

	[Fact]
	public void AndroidTopTapFollowsTheRedirectToTheStoreLinkThenLoadsTheLevel() {
		AndroidAd();
		Scene.Until(() => AdShown(480));
		// A tap in the upper part (y 100) takes the redirect path; on Android nothing reaches
		// Host.opened, unlike the iOS top tap below.
		Host.Click(480, 100);
		Scene.Until(() => Application.loadedLevel == 16);
		Assert.Empty(Host.opened);
	}

	[Fact]
	public void AndroidQueryIsBuiltFromTheBridgeValues() {
		// Overwrite flag 1 makes these values replace any earlier ones; the finally block clears
		// both even if the start throws, so later tests don't pick them up.
		Scene.setenv("JAVABRIDGE_OWN_APPS", "puzzle,racer", 1);
		Scene.setenv("JAVABRIDGE_USER_PARAMS", "user_id=u123456789&lang=de", 1);
		try {
			AndroidAd(ad => ad.premiumApp = true);
			Host.Frame();
		} finally {
			Scene.setenv("JAVABRIDGE_OWN_APPS", "", 1);
			Scene.setenv("JAVABRIDGE_USER_PARAMS", "", 1);
		}
		// premiumApp skips the ad, yet the query is still built in this order: own_apps, app_ver
		// and app_name, the user parameters verbatim, then r_adtype=l for landscape.
		Assert.Equal("own_apps=puzzle,racer&app_ver=com.example.tapgroups&app_name=tapgroups&user_id=u123456789&lang=de&r_adtype=l", Globals().global_app_query);
	}

	[Fact]
	public void PremiumAppSkipsTheAndroidAd() {
		AndroidAd(ad => ad.premiumApp = true);
		// Four frames reach level 16 with no ad shown, and the premium flag ends up on the global
		// object.
		Host.Frames(4);
		Assert.Equal(16, Application.loadedLevel);
		Assert.True(Globals().premiumApp);
	}

	[Fact]
	public void QuittingInTheEditorLeavesTheProcessRunning() {
		// On the editor platform quitting loads nothing, so the start stays on level 0.
		PreAd<CallJavaBridge>(RuntimePlatform.WindowsEditor, null);
		Host.Frame();
		Host.Quit();
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void AndroidAdErrorLoadsTheLevel() {
		// The ad host is unreachable only inside this block; with the optimizer off, the error
		// path goes straight to level 16 and no landscape ad is ever drawn.
		Scene.Unreachable("tapgroups.android.miviren.org", () => {
			AndroidAd(ad => ad.useOptimizer = false);
			Scene.Until(() => Application.loadedLevel == 16);
		});
		Assert.DoesNotContain(Host.drawn, d => d.texture && d.texture.width == 480);
	}

	[Fact]
	public void AndroidExitAdAsksToQuitOnce() {
		// Creating the global object before the pre-ad wakes makes it act as the exit ad, which
		// reports postad instead of pread.
		AndroidAd(ad => Scene.Globals());
		Scene.Until(() => AdShown(480));
		Assert.Equal("postad", Globals().global_postpread);
		Host.Key(KeyCode.Escape);
		Host.Frames(3);
		// Escape followed by a bottom tap asks the host to quit exactly once and leaves the start
		// on level 0, unlike the same tap on the pre-ad.
		Host.Click(480, 400);
		Host.Frames(3);
		Assert.Equal(1, Host.quitRequests);
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void AfterResumingTheExitAdSkipLoadsTheLevel() {
		AndroidAd(ad => Scene.Globals());
		Scene.Until(() => AdShown(480));
		// After a resume, Escape acts as a skip: level 16 loads and no quit is requested.
		Host.Pause(false);
		Host.Key(KeyCode.Escape);
		Scene.Until(() => Application.loadedLevel == 16);
		Assert.Equal(0, Host.quitRequests);
	}

	[Fact]
	public void IosPreAdTopTapOpensTheStoreLinkThenLoadsTheLevel() {
		IosAd();
		Scene.Until(() => AdShown(480));
		// The iOS query puts app_name before app_ver, the reverse of the Android order, and has no
		// own_apps or user parameters.
		Assert.Equal("app_name=tapgroups&app_ver=com.example.tapgroups&r_adtype=l", Globals().global_app_query);
		Host.Click(480, 100);
		Scene.Until(() => Application.loadedLevel == 16);
		// Unlike on Android, the top tap opens the App Store link built from app_ver.
		Assert.Equal(new[] { "http://itunes.apple.com/app/com.example.tapgroups" }, Host.opened);
	}

	[Fact]
	public void IosPortraitAdBelowRow415LoadsTheLevelWithoutTheStore() {
		// A 540×960 screen is portrait, so the ad is the 320-wide image; the tap at y 790 is low
		// on it and skips without opening a store link.
		IosAd(ad => Screen.SetResolution(540, 960, true));
		Scene.Until(() => AdShown(320));
		Host.Click(270, 790);
		Scene.Until(() => Application.loadedLevel == 16);
		Assert.Empty(Host.opened);
	}

	[Fact]
	public void IosDontShowPrePostAdLoadsTheLevelWithoutAnAd() {
		IosAd(ad => ad.dontShowPrePostAd = true);
		Scene.Until(() => Application.loadedLevel == 16);
		Assert.DoesNotContain(Host.drawn, d => d.texture && d.texture.width == 480);
	}

	[Fact]
	public void FirstLaunchIsReportedWithANewDeviceId() {
		IosAd();
		// myFirstConnection turns "1" once the first-launch report succeeds, and myUI then holds a
		// freshly made GUID.
		Scene.Until(() => PlayerPrefs.GetString("myFirstConnection") == "1");
		Guid id;
		Assert.True(Guid.TryParse(PlayerPrefs.GetString("myUI"), out id));
	}

	[Fact]
	public void StoredDeviceIdIsKept() {
		// An ID stored before Awake is kept.
		IosAd(ad => PlayerPrefs.SetString("myUI", "device-1234567"));
		Scene.Until(() => PlayerPrefs.GetString("myFirstConnection") == "1");
		Assert.Equal("device-1234567", PlayerPrefs.GetString("myUI"));
	}

	[Fact]
	public void ShortDeviceIdIsReplacedAndAFailedReportIsRetriedLater() {
		Scene.Unreachable("www.adportal-main.example", () => {
			// With the report host down the flag ends as "0" so the report can be retried later,
			// and the five-character ID is replaced by a 36-character one, a GUID's length with
			// hyphens (32 hex digits plus 4).
			IosAd(ad => PlayerPrefs.SetString("myUI", "short"));
			Scene.Until(() => PlayerPrefs.GetString("myFirstConnection") == "0");
		});
		Assert.Equal(36, PlayerPrefs.GetString("myUI").Length);
	}

	[Fact]
	public void OlderPreAdSetsUpItsParametersOnlyOnIphoneAndEditors() {
		CalliOsPreAd ad = null;
		// On Android the older pre-ad disables itself.
		Scene.Start(level => ad = Levels.Add<CalliOsPreAd>("Pre Ad"), 1, RuntimePlatform.Android);
		Assert.False(ad.enabled);
		// On iPhone it lowercases its app name on the first frame, and each GetUniqueIdentifier
		// call gives a different value.
		Scene.Start(level => { ad = Levels.Add<CalliOsPreAd>("Pre Ad"); ad.myAppName = "My Game"; }, 1, RuntimePlatform.IPhonePlayer);
		Host.Frame();
		Assert.Equal("my game", ad.myAppName);
		Assert.NotEqual(CalliOsPreAd.GetUniqueIdentifier(), CalliOsPreAd.GetUniqueIdentifier());
	}

	/// <summary>The start's menu with the promo icon and the global object its query comes from.</summary>
	static appSpot PromoIcon(RuntimePlatform platform, bool premium = false) {
		Scene.Start(level => {
			// The global object is made with the icon's query before level 16 is built, and
			// premium decides whether the icon appears.
			Scene.Globals("app_ver=com.example.tapgroups&app_name=tapgroups").premiumApp = premium;
			Levels.Build(level);
		}, 16, platform, true);
		return Object.FindSceneObjectsOfType(typeof(appSpot)).Cast<appSpot>().Single();
	}

	/// <summary>
	/// The first drawn 128-pixel-wide texture, the size of the appspot.pl placeholder, or null when
	/// none was drawn.
	/// </summary>
	static Drawn? Icon() { return Host.drawn.Where(d => d.texture && d.texture.width == 128).Select(d => (Drawn?)d).FirstOrDefault(); }

	[Fact]
	public void PromoIconSitsAtItsAnchorAndATapOpensTheStoreLink() {
		PromoIcon(RuntimePlatform.Android);
		Scene.Until(() => Icon() != null);
		// 84×84 at (867, 447) spans x 867–951 and y 447–531, so the click at (900, 480) lands
		// inside it.
		Assert.Equal("867,447 84x84", Icon().Value.rect.ToString());
		Host.Click(900, 480);
		Scene.Until(() => Host.opened.Count > 0);
		Assert.Equal("market://details?id=com.example.tapgroups", Host.opened.Single());
	}

	[Fact]
	public void PromoIconReloadsAfterItsWaitTime() {
		// With 0.3 s between reloads, the test passes once a different texture object replaces the
		// first.
		PromoIcon(RuntimePlatform.Android).waitTimeNextReload = 0.3f;
		Scene.Until(() => Icon() != null);
		Texture first = Icon().Value.texture;
		Scene.Until(() => Icon() != null && Icon().Value.texture != first);
	}

	[Fact]
	public void PromoIconIsHiddenWhenPremiumAndIosObjectsStayInactive() {
		// Thirty frames with the premium flag, then thirty on iPhone: neither draws the icon.
		PromoIcon(RuntimePlatform.Android, true);
		Host.Frames(30);
		Assert.Null(Icon());
		PromoIcon(RuntimePlatform.IPhonePlayer);
		Host.Frames(30);
		Assert.Null(Icon());
	}

	/// <summary>The start's menu, with the quit menu; setUp adds to it.</summary>
	static void QuitMenu(Action setUp = null) {
		Scene.Start(level => {
			// Only the menu level is built; any level loaded later, such as 0 after quitting,
			// stays empty.
			if (level != 16) return;
			Levels.Build(level);
			if (setUp != null) setUp();
		}, 16);
	}

	/// <summary>
	/// Matches by texture name, so it tells the quit panel from the resume panel.
	/// </summary>
	static bool Panel(string name) { return Host.drawn.Any(d => d.texture && d.texture.name == name); }

	[Fact]
	public void EscapeOpensTheQuitPanelAndQuitLoadsItsLevel() {
		QuitMenu();
		Host.Key(KeyCode.Escape);
		Host.Frame();
		// A 480×240 panel at (240, 150) is centred on a 960×540 screen: (960 − 480) / 2 = 240 and
		// (540 − 240) / 2 = 150.
		Assert.Equal("240,150 480x240", Host.drawn.First(d => d.texture).rect.ToString());
		Assert.Equal(0, Time.timeScale);
		Transform backdrop = GameObject.Find("RayBan Object (Quit Menu)").transform;
		// The backdrop faces the camera: its forward is within about 8 degrees of the camera's
		// reversed forward, since cos 8° ≈ 0.99.
		Assert.True(Vector3.Dot(backdrop.rotation * Vector3.forward, Camera.main.transform.rotation * -Vector3.forward) > 0.99f);
		// (156, 108) is outside the panel, so the menu stays; (330, 330) is on the panel's left
		// side, loads level 0 and restores time scale 1.
		Host.Click(156, 108);
		Host.Frames(3);
		Assert.Equal(16, Application.loadedLevel);
		Host.Click(330, 330);
		Host.Frames(3);
		Assert.Equal(0, Application.loadedLevel);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void CancelClosesTheQuitPanelAndRestoresTime() {
		QuitMenu();
		Host.Key(KeyCode.Escape);
		Host.Frame();
		// (630, 330) is on the panel's right side; cancelling removes the panel, restores time and
		// destroys the backdrop.
		Host.Click(630, 330);
		Host.Frames(2);
		Assert.False(Panel("quit panel"));
		Assert.Equal(1, Time.timeScale);
		Assert.Null(GameObject.Find("RayBan Object (Quit Menu)"));
	}

	[Fact]
	public void PauseOpensTheResumePanelAndItsButtonClosesIt() {
		QuitMenu();
		// Pausing the app opens the resume panel and freezes time; the click at (480, 300) closes
		// it.
		Host.Pause(true);
		Host.Frame();
		Assert.True(Panel("resume panel") && Time.timeScale == 0);
		Host.Click(480, 300);
		Host.Frames(2);
		Assert.False(Panel("resume panel"));
		Assert.Equal(1, Time.timeScale);
		// A second start with timeFreeze off, in which the resume button must still close the
		// panel.
		QuitMenu(() => GameObject.Find("Quit Menu").GetComponent<quitMenu>().timeFreeze = false);
		Host.Pause(true);
		Host.Frame();
		Host.Click(480, 300);
		Host.Frames(2);
		Assert.False(Panel("resume panel"));
	}

	[Fact]
	public void OpenSocialMenuBlocksTheQuitAndResumePanels() {
		// With the social menu active, neither Escape nor pause draws anything.
		QuitMenu(() => Levels.Add<socialNetworks>("Social Networks Menu").socialActive = true);
		Host.Key(KeyCode.Escape);
		Host.Pause(true);
		Host.Frame();
		Assert.Empty(Host.drawn);
	}

	/// <summary>
	/// Starts on level 0 with the global object kept across loads, then adds a banner adapter with
	/// three publisher IDs and level 3 excluded; setUp runs last, so it can override any of these.
	/// </summary>
	static QualatraAdMobAndroidAdapter Banner(Action<QualatraAdMobAndroidAdapter> setUp, string buildId = "com.example.mygame", bool premium = false) {
		AdMobAndroid.init(null);
		QualatraAdMobAndroidAdapter banner = null;
		Scene.Start(level => {
			if (level != 0) return;
			GlobalVariables globals = Scene.Globals();
			globals.global_app_build_id = buildId;
			globals.premiumApp = premium;
			Object.DontDestroyOnLoad(globals);
			banner = Levels.Add<QualatraAdMobAndroidAdapter>("Banner");
			banner.adMobPublisherId = "pub-main";
			banner.adMobPublisherIdAmazon = "pub-amazon";
			banner.adMobPublisherIdSamsung = "pub-samsung";
			banner.dontShowBannerOnLevel = new[] { 3 };
			setUp(banner);
		}, 0, RuntimePlatform.Android);
		// One frame lets the adapter wake on level 0 before the caller loads other levels.
		Host.Frame();
		return banner;
	}

	[Fact]
	public void BannerIsCreatedWithTheStoreIdAndHiddenOnExcludedLevelsAndAdScenes() {
		// A build ID containing amazon selects the Amazon publisher ID, and tablet728x90 maps to
		// the IAB leaderboard size.
		Banner(banner => banner.selectedBanner = QualatraAdMobAndroidAdapter.bannerFormat.tablet728x90, "com.example.amazon.mygame");
		// No banner is created while the start stays on level 0.
		Assert.Null(AdMobAndroid.banner);
		Application.LoadLevel(16);
		Host.Frames(2);
		Assert.Equal(AdMobAndroidAd.IAB_LEADERBOARD, AdMobAndroid.banner);
		Assert.Equal("pub-amazon", AdMobAndroid.publisherId);
		Assert.False(AdMobAndroid.hidden);
		// Level 3 is in the excluded list and level 0 is the ad scene, so both hide the banner;
		// returning to level 0 leaves a single adapter.
		Application.LoadLevel(3);
		Host.Frame();
		Assert.True(AdMobAndroid.hidden);
		Application.LoadLevel(0);
		Host.Frame();
		Assert.True(AdMobAndroid.hidden);
		Assert.Single(Object.FindSceneObjectsOfType(typeof(QualatraAdMobAndroidAdapter)));
		// With the global object renamed, the Amazon ID is no longer chosen and the main publisher
		// ID is used.
		Banner(banner => GameObject.Find(Global).name = "Other", "com.example.amazon.mygame");
		Application.LoadLevel(16);
		Host.Frames(2);
		Assert.Equal("pub-main", AdMobAndroid.publisherId);
	}

	[Fact]
	public void PremiumAppNeverGetsABanner() {
		// A premium app gets no banner, even on level 16.
		Banner(banner => {}, "com.example.mygame", true);
		Application.LoadLevel(16);
		Host.Frames(2);
		Assert.Null(AdMobAndroid.banner);
	}

	[Fact]
	public void QualatraSmartBannerIsASmallBannerOnlyOnSmallLandscapeScreens() {
		// At 320 dpi a 960-pixel width is 3 inches, and the smart format gives a plain BANNER; at
		// the default dpi it gives SMART_BANNER.
		Banner(banner => { banner.selectedBanner = QualatraAdMobAndroidAdapter.bannerFormat.qualatraSmartBanner; Screen.dpi = 320; });
		Application.LoadLevel(16);
		Host.Frame();
		Assert.Equal(AdMobAndroidAd.BANNER, AdMobAndroid.banner);
		Banner(banner => banner.selectedBanner = QualatraAdMobAndroidAdapter.bannerFormat.qualatraSmartBanner);
		Application.LoadLevel(16);
		Host.Frame();
		Assert.Equal(AdMobAndroidAd.SMART_BANNER, AdMobAndroid.banner);
	}

	[Fact]
	public void SpinnerIsDrawnOnlyWhileALevelLoadsAndNotDuringItsTimeOut() {
		loadingActivityIndicator spinner = null;
		Scene.Start(level => {
			if (level != 0) return;
			Levels.StartObjects();
			spinner = GameObject.Find("Loading Indicator").GetComponent<loadingActivityIndicator>();
		}, 0);
		Host.Frame();
		Assert.Empty(Host.drawn);
		// Turning allowSceneActivation off holds the load, and while it is held two items are
		// drawn each frame.
		AsyncOperation load = Application.LoadLevelAsync(16);
		load.allowSceneActivation = false;
		Host.Frame();
		Assert.Equal(2, Host.drawn.Count);
		// timeOut stops the drawing even though the load is still held.
		spinner.timeOut = true;
		Host.Frames(3);
		Assert.Empty(Host.drawn);
		load.allowSceneActivation = true;
		Host.Frames(2);
		Assert.Equal(16, Application.loadedLevel);
		Assert.Empty(Host.drawn);
		// After returning to level 0 only one indicator exists.
		Application.LoadLevel(0);
		Host.Frame();
		Assert.Single(Object.FindSceneObjectsOfType(typeof(loadingActivityIndicator)));
	}

	[Fact]
	public void SlowAppGetsALowerResolutionAndTheHeldLoadSwitchesOnRequest() {
		Scene.Start(level => {
			if (level == 0) {
				Object.DontDestroyOnLoad(Scene.Globals());
				Levels.Add<OptimizeScreen>("Optimize Screen Resolution");
			} else Levels.Add<StartOptimization>("Start Optimization");
		}, 0);
		OptimizeScreen optimizer = GameObject.Find("Optimize Screen Resolution").GetComponent<OptimizeScreen>();
		optimizer.LoadLevel(1);
		// 0.25 s frames are 4 a second; with plain LoadLevel the load is held, so 20 frames (5 s)
		// still leave the start on level 0.
		Host.frameTime = 0.25f;
		Host.Frames(20);
		Assert.Equal(0, Application.loadedLevel);
		// LoadLevelAndOptimize releases the load: level 1 loads, the app is marked slow and the
		// resolution halves from 960×540 to 480×270.
		optimizer.LoadLevelAndOptimize(1);
		Host.Frames(2);
		Assert.Equal(1, Application.loadedLevel);
		GlobalVariables globals = Globals();
		Assert.True(globals.optimizeAppSlow);
		Assert.Equal(new[] { 960, 540, 480, 270 }, new[] { globals.optimizeOriginalWidth, globals.optimizeOriginalHeight, globals.newResolutionWidth, globals.newResolutionHeight });
		Assert.Equal(480, Screen.width);
	}

	[Fact]
	public void SocialButtonSitsAtItsAnchorOpensThePageAndIsHiddenWhenPremium() {
		// Builds the start's level with a 64-pixel Facebook icon anchored left-top; premium
		// decides whether it is drawn.
		Action<bool> start = premium => Scene.Start(level => {
			Scene.Globals().premiumApp = premium;
			facebookLink link = Levels.Add<facebookLink>("Facebook");
			link.facebookIcon = new Texture2D(64, 64);
			link.iconSize = 20;
			link.LeftTop = true;
			link.marginOverall = 2;
		});
		start(false);
		Host.Frame();
		// For iconSize 20 and margin 2 the icon is drawn at 17,17 and 169 pixels square, so the
		// click at (100, 100) falls inside it.
		Assert.Equal("17,17 169x169", Host.drawn.Single().rect.ToString());
		Host.Click(100, 100);
		Host.Frame();
		Assert.Equal("http://www.facebook.com/examplestudio", Host.opened.Single());
		start(true);
		Host.Frame();
		Assert.Empty(Host.drawn);
	}
}
