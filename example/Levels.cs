// The start's scenes: the build order and the objects of each level, set up as Unity's scenes and
// inspector would set them. The art is blank textures made in code.
using System.Linq;
using UnityEngine;

/// <summary>
/// Index 0 is "PrePostAd", 1 to 15 are "1" to "15" and 16 is "main", 17 names in all; Build's cases
/// and the pre-ad's nextLevel of 16 rely on these positions.
/// </summary>
public static class Levels {
	public static readonly string[] Order = new[] { "PrePostAd" }.Concat(Enumerable.Range(1, 15).Select(i => i.ToString())).Concat(new[] { "main" }).ToArray();

	/// <summary>
	/// Host.Load calls this with an index into Order: 0 builds the start, 16 the menu, and any
	/// other index a play level, whose score table has entries only for 1 to 15.
	/// </summary>
	public static void Build(int level) {
		if (level == 0) StartLevel();
		else if (level == 16) Menu();
		else PlayLevel(level);
	}

	/// <summary>
	/// The name and size are what the screen listing prints for a drawn texture, so each texture is
	/// told apart by its name.
	/// </summary>
	static Texture2D Blank(string name, int width = 64, int height = 64) { return new Texture2D(width, height) { name = name }; }

	/// <summary>
	/// Makes a new object holding the one component and returns that component; inside Host.Build
	/// its Awake waits until the whole level is made.
	/// </summary>
	public static T Add<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }

	/// <summary>
	/// Host.Prefab takes the finished object and its children out of the scene, so it gets no
	/// messages and no search finds it; it serves only as a template for copies.
	/// </summary>
	static GameObject Prefab(string name, params System.Type[] components) {
		GameObject prefab = new GameObject(name);
		foreach (System.Type component in components) prefab.AddComponent(component);
		return Host.Prefab(prefab);
	}

	public static Camera MainCamera() {
		Camera view = Add<Camera>("Main Camera");
		// The tag lets Camera.main find it; orthographic size 5 at z −10 looking along +z shows y
		// from −5 to 5 and, on the 960×540 screen Host.Reset sets, x from about −8.9 to 8.9.
		view.tag = "MainCamera";
		view.orthographic = true;
		view.transform.position = new Vector3(0, 0, -10);
		view.gameObject.AddComponent<AudioSource>();
		return view;
	}

	/// <summary>The start level's shared objects: the global settings prefab (returned), the optimizer and the spinner.</summary>
	public static GameObject StartObjects() {
		Add<OptimizeScreen>("Optimize Screen Resolution");
		loadingActivityIndicator spinner = Add<loadingActivityIndicator>("Loading Indicator");
		spinner.loadImage = Blank("spinner");
		spinner.backgroundTexture = Blank("spinner background");
		return Prefab("GlobalVariables", typeof(GlobalVariables));
	}

	/// <summary>The start level: its shared objects, the platform's pre-ad and the banner.</summary>
	static void StartLevel() {
		GameObject globals = StartObjects();
		// Being dynamic, the assignments below resolve at run time on whichever class was made:
		// the iPhone player gets the iOS pre-ad, every other platform the Java bridge.
		dynamic ad = Application.platform == RuntimePlatform.IPhonePlayer ? (Component)Add<CalliOSPreAd_v2>("Pre Ad") : Add<CallJavaBridge>("Pre Ad");
		ad.GlobalVariables = globals;
		ad.loadingImage = Blank("loader", 128, 128);
		ad.myAppName = "Tap Groups";
		// The menu's index in Order.
		ad.nextLevel = 16;
		if (ad is CallJavaBridge) ad.myBundleIdentifierAndroid = "com.example.tapgroups";
		else ad.myBundleIdentifierIphone = "com.example.tapgroups";
		QualatraAdMobAndroidAdapter banner = Add<QualatraAdMobAndroidAdapter>("AdMob Banner");
		banner.adMobPublisherId = "pub-tapgroups";
		banner.selectedBanner = QualatraAdMobAndroidAdapter.bannerFormat.qualatraSmartBanner;
		// The indices of the play levels in Order.
		banner.dontShowBannerOnLevel = Enumerable.Range(1, 15).ToArray();
	}

	/// <summary>The menu: level select (saved progress unlocks levels), animals, promo icon and quit menu.</summary>
	static void Menu() {
		MainCamera();
		Texture locked = Blank("lock");
		scenes select = Add<scenes>("Level Select");
		select.textures = Enumerable.Range(1, 15).Select(i => Blank("level " + i)).ToArray();
		select.cube = Enumerable.Range(0, 15).Select(i => {
			Renderer cube = Add<Renderer>((i + 1).ToString());
			// Reading material gives each cube its own copy, so changing one cube's texture later
			// leaves the others locked.
			cube.material.mainTexture = locked;
			// Five columns and three rows three units apart: cube i takes column i % 5 and row i /
			// 5, so cube 0 sits at (−6, 3), cube 7 at (0, 0) and cube 14 at (6, −3).
			cube.transform.position = new Vector3(-6 + i % 5 * 3, 3 - i / 5 * 3, 0);
			cube.transform.localScale = new Vector3(1.6f, 1.6f, 1.6f);
			// The collider lets the host's click raycast hit the cube and send OnMouseDown to its
			// chooseLevel.
			cube.gameObject.AddComponent<BoxCollider>();
			cube.gameObject.AddComponent<chooseLevel>().@lock = locked;
			return cube.transform;
		}).ToArray();
		Add<Animation>("mini-mon_1_animations").transform.parent = Add<animateObject>("Animals").transform;
		appSpot icon = Add<appSpot>(Application.platform == RuntimePlatform.IPhonePlayer ? "AppSpot IOS Free" : "AppSpot Android");
		icon.loadImage = Blank("spinner");
		icon.backgroundTexture = Blank("spinner background");
		icon.RightBottom = true;
		icon.iconSize = 20;
		icon.marginOverall = 2;
		quitMenu quit = Add<quitMenu>("Quit Menu");
		quit.imageBackground = Blank("quit panel", 512, 256);
		quit.imageBackgroundResume = Blank("resume panel", 512, 256);
		quit.Middle = true;
		quit.imageSizeLandscape = quit.imageSizePortrait = 1;
		quit.rayban = true;
	}

	/// <summary>A creature prefab: its tag is its colour; its chack waits disabled until a tap or a neighbour.</summary>
	public static Transform Creature(string colour) {
		// The tag carries the colour: "Red" gives an object named SquirrelRed tagged Red.
		GameObject creature = new GameObject("Squirrel" + colour) { tag = colour };
		creature.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
		creature.AddComponent<BoxCollider>();
		creature.AddComponent<Rigidbody>();
		creature.AddComponent<Renderer>();
		creature.AddComponent<AudioSource>();
		creature.AddComponent<zlock>();
		creature.AddComponent<ballsound>().collisionSound = new AudioClip { name = "bump" };
		chack check = creature.AddComponent<chack>();
		// A disabled script gets no Start or Update from the host until something enables it.
		check.enabled = false;
		check.yFixValue = 0;
		check.particle = Prefab("Tap Particles", typeof(ParticleAnimator));
		Add<Animation>("squirrel_tail_Rig").transform.parent = creature.transform;
		ParticleSystem wrong = Add<ParticleSystem>("Wrong touch");
		wrong.transform.parent = creature.transform;
		wrong.gameObject.SetActive(false);
		// The whole tree, tail rig and particles included, becomes a prefab whose transform ends
		// up in the container's ballsArray.
		return Host.Prefab(creature).transform;
	}

	/// <summary>A play level: creatures drop from the container onto a floor; those that miss it fall into the killer.</summary>
	static void PlayLevel(int level) {
		clickdetecting clicks = MainCamera().gameObject.AddComponent<clickdetecting>();
		clicks.scoreText = Add<GUIText>("Score");
		clicks.scoreParticle = clicks.scoreParticleX = Prefab("Score Effect", typeof(Renderer));
		GameObject container = new GameObject("Container");
		container.transform.position = new Vector3(0, 5.5f, 0);
		// Five creature prefabs, one per colour in this order, are made anew for each play level.
		container.AddComponent<instantiate>().ballsArray = new[] { "Black", "Blue", "Brown", "Red", "Yellow" }.Select(Creature).ToArray();
		BoxCollider floor = Add<BoxCollider>("Floor");
		floor.transform.position = new Vector3(0, -4, 0);
		// With the collider's unit size the floor spans x from −1.46 to 1.46 and y from −4.2 to
		// −3.8; a creature dropped from y 5.5 outside that width falls past it.
		floor.transform.localScale = new Vector3(2.92f, 0.4f, 1);
		GUIText lives = Add<GUIText>("Lives");
		lives.text = "3";
		GameObject fade = Prefab("Fade", typeof(Renderer));
		Texture lost = Blank("lost");
		winLost clock = Add<winLost>("Clock");
		// Level 1 gets 1500, level 15 gets 20000.
		clock.maxLevelScore = new[] { 1500, 2500, 2500, 5000, 3500, 5000, 4000, 4000, 4000, 4000, 6000, 5500, 6000, 7500, 20000 }[level - 1];
		clock.gameObject.AddComponent<GUIText>();
		clock.gameObject.AddComponent<AudioSource>();
		clock.scores = clicks.scoreText;
		clock.winText = Add<GUITexture>("Win Picture");
		clock.winText.texture = Blank("win");
		clock.winText2 = Add<GUITexture>("End Picture");
		clock.winText.enabled = clock.winText2.enabled = false;
		clock.container = container;
		clock.particleTap = Prefab("Tap", typeof(ParticleAnimator));
		clock.particleFade = fade;
		clock.nextlevel = Add<nextlevel>("Next Level").gameObject;
		clock.nextlevel.GetComponent<nextlevel>().nextLevelTexture = Blank("next level");
		clock.restart = Add<restart>("Restart").gameObject;
		clock.restart.GetComponent<restart>().restartLevelTexture = Blank("restart");
		clock.backtomenu = Add<backtomenu>("Back To Menu").gameObject;
		clock.backtomenu.GetComponent<backtomenu>().backtomenuTexture = Blank("menu");
		// Being dynamic, one loop sets guiSkin on three different button classes.
		foreach (dynamic button in new Component[] { clock.nextlevel.GetComponent<nextlevel>(), clock.restart.GetComponent<restart>(), clock.backtomenu.GetComponent<backtomenu>() }) button.guiSkin = new GUISkin();
		clock.LostPicture = lost;
		killer bottom = Add<killer>("Killer");
		// As a trigger the killer does not stop falling bodies; the host reports the overlap with
		// OnTriggerEnter instead. Its box spans x from −10 to 10 and y from −6 to −5.
		bottom.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		bottom.gameObject.AddComponent<AudioSource>();
		bottom.transform.position = new Vector3(0, -5.5f, 0);
		bottom.transform.localScale = new Vector3(20, 1, 1);
		// The killer shares the clock's text, container, pictures, buttons and fade, so both act
		// on the same objects.
		bottom.livesObject = lives.gameObject;
		bottom.time = clock.guiText;
		bottom.container = container;
		bottom.winText2 = clock.winText2;
		bottom.restart = clock.restart;
		bottom.backtomenu = clock.backtomenu;
		bottom.particleFade = fade;
		bottom.LostPicture = lost;
	}
}
