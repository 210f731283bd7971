/*
 * Play the tap game's levels and check its scripts: clearing same-tag groups, scoring and
 * penalties, the spawner, lives, the win and lose clock, level select, navigation buttons, the
 * splash and menu animations, and smaller helper scripts. PlayLevel starts a level with the
 * spawner off and gathers its objects in a Play; Place puts creatures in the container, Tap turns
 * world coordinates into screen clicks, and Score reads the score text, which has the form
 * points/target. Tests advance with Host.Frame, Host.Frames and Scene.Until, and set
 * Host.frameTime where the seconds per frame matter.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class GameTests {
	/// <summary>The objects of the start's play level, found by name before winLost hides the end buttons.</summary>
	class Play {
		/// <summary>
		/// Field initialisers run when Play is constructed, so every lookup here happens at that
		/// moment.
		/// </summary>
		public clickdetecting clicks = GameObject.Find("Main Camera").GetComponent<clickdetecting>();
		public GameObject container = GameObject.Find("Container"), restart = GameObject.Find("Restart"), menu = GameObject.Find("Back To Menu"), next = GameObject.Find("Next Level");
		public killer killer = GameObject.Find("Killer").GetComponent<killer>();
		public winLost clock = GameObject.Find("Clock").GetComponent<winLost>();
		public GUIText score = GameObject.Find("Score").guiText, lives = GameObject.Find("Lives").guiText;
		public GUITexture winPicture = GameObject.Find("Win Picture").guiTexture, endPicture = GameObject.Find("End Picture").guiTexture;
	}

	static GameObject Creature(string colour) { return Levels.Creature(colour).gameObject; }

	/// <summary>Places a creature in the container; it stays where it is put (kinematic) unless told to fall.</summary>
	static GameObject Place(GameObject prefab, float x, float y, bool falls = false) {
		GameObject placed = (GameObject)Object.Instantiate(prefab, new Vector3(x, y, 0), Quaternion.identity);
		placed.transform.parent = GameObject.Find("Container").transform;
		placed.rigidbody.isKinematic = !falls;
		return placed;
	}

	/// <summary>Clicks the world point (x, y) on the play camera: 54 pixels a unit, centred.</summary>
	static void Tap(float x, float y) { Host.Click(480 + 54 * x, 270 - 54 * y); }

	/// <summary>
	/// Reads the points before the slash: "30/1500" gives 30.
	/// </summary>
	static int Score(Play p) { return int.Parse(p.score.text.Split('/')[0]); }

	/// <summary>
	/// Names of the container's children, in transform order.
	/// </summary>
	static string[] Creatures() { return GameObject.Find("Container").transform.Cast<Transform>().Select(t => t.name).ToArray(); }

	/// <summary>The start's play level with its spawner off, so that only the creatures a test places are there.</summary>
	static Play PlayLevel(int level, Action setUp = null) {
		// Every loaded level is built, but only the tested one has its spawner disabled and setUp
		// run, after Build, so setUp can change the built objects.
		Scene.Start(index => {
			Levels.Build(index);
			if (index != level) return;
			GameObject.Find("Container").GetComponent<instantiate>().enabled = false;
			if (setUp != null) setUp();
		}, level);
		// Constructed before the first frame so that the end buttons are still found.
		Play p = new Play();
		Host.Frame();
		return p;
	}

	[Fact]
	public void TapClearsItsSameTagGroupAndScoresItsSize() {
		Play p = PlayLevel(1);
		GameObject red = Creature("Red"), blue = Creature("Blue");
		// Reds at x 0, 0.5 and 1 touch; the blue at 1.5 breaks the row, so the red at 2 forms a
		// separate group. Tap(0, 0) clicks the pixel (480, 270).
		Place(red, 0, 0);
		Place(red, 0.5f, 0);
		Place(red, 1, 0);
		Place(blue, 1.5f, 0);
		Place(red, 2, 0);
		Assert.Equal("0/1500", p.score.text);
		Tap(0, 0);
		Host.Frames(20);
		// The three-red group scores 30 and is removed, leaving the blue and the lone red.
		Assert.Equal("30/1500", p.score.text);
		Assert.Equal(new[] { "SquirrelBlue(Clone)", "SquirrelRed(Clone)" }, Creatures());
	}

	[Fact]
	public void SecondTapBeforeTheFirstIsScoredAddsToItsScore() {
		Play p = PlayLevel(1);
		GameObject red = Creature("Red"), blue = Creature("Blue");
		// Three reds at x −4, −3.5 and −3, at height 4.5.
		for (int i = 0; i < 3; i++) Place(red, -4 + i * 0.5f, 4.5f);
		// The blue group spreads over three frames: two of it before the red group is scored, four after.
		foreach (int i in new[] { 2, 3, 4, 5, 1, 0 }) Place(blue, -4 + i * 0.5f, 2.5f);
		// With 0.05 s frames the second tap comes three frames, 0.15 s, after the first.
		Host.frameTime = 0.05f;
		Tap(-4, 4.5f);
		Host.Frames(3);
		Tap(-4, 2.5f);
		System.Collections.Generic.List<int> scores = new System.Collections.Generic.List<int> { 0 };
		for (int i = 0; i < 20; i++) {
			Host.Frame();
			if (Score(p) != scores.Last()) scores.Add(Score(p));
		}
		// The list holds the start value 0 and then each new score, so three entries mean two
		// separate gains; the last being higher shows the second group added to the first instead
		// of replacing it.
		Assert.Equal(3, scores.Count);
		Assert.True(scores[2] > scores[1]);
	}

	/// <summary>
	/// Places rows of reds 0.5 apart from x −4, one row per unit down from 4.5, taps each row's
	/// first creature from the top down, and returns the points each tap added.
	/// </summary>
	static int[] TapRows(params int[] sizes) {
		Play p = PlayLevel(1);
		GameObject red = Creature("Red");
		for (int row = 0; row < sizes.Length; row++)
			for (int i = 0; i < sizes[row]; i++) Place(red, -4 + i * 0.5f, 4.5f - row);
		int[] points = new int[sizes.Length];
		// before is set in the increment, after the row's points are taken, so each difference
		// covers one tap only.
		for (int row = 0, before = 0; row < sizes.Length; before = Score(p), row++) {
			Tap(-4, 4.5f - row);
			Host.Frames(20);
			points[row] = Score(p) - before;
		}
		return points;
	}

	[Fact]
	public void GroupsScoreByTheirSize() {
		// A group of 2 scores nothing; 3 gives 30, 4 gives 50, 5 gives 100, 6 and 7 give 150, 8
		// and 9 give 300, and 10 gives 500.
		Assert.Equal(new[] { 0, 30, 50, 100, 150, 150, 300, 300, 500 }, TapRows(2, 3, 4, 5, 6, 7, 8, 9, 10));
	}

	[Fact]
	public void RepeatedGroupSizeMultipliesTheScoreUntilAnotherSize() {
		// Repeated groups of 3 score 30, 60 and 90, so the nth repeat gives n × 30; a group of 4
		// scores its plain 50, and the next 3 starts over at 30.
		Assert.Equal(new[] { 30, 60, 90, 50, 30 }, TapRows(3, 3, 3, 4, 3));
	}

	[Fact]
	public void WrongTapCostsFiftyButNotBelowZero() {
		Play p = PlayLevel(1);
		GameObject lone = Place(Creature("Red"), 0, 0);
		// The score is set straight in the text; each wrong tap on the lone creature takes 50 (120
		// → 70 → 20), and the third stops at 0 rather than −30.
		p.score.text = "120/1500";
		int[] scores = new int[3];
		for (int i = 0; i < 3; i++) {
			Tap(0, 0);
			Host.Frame();
			scores[i] = Score(p);
		}
		Assert.Equal(new[] { 70, 20, 0 }, scores);
		// A wrong tap also activates the creature's Wrong touch child.
		Assert.True(lone.transform.Find("Wrong touch").gameObject.activeSelf);
	}

	[Fact]
	public void TargetScoreComesFromTheLevelAndEscapeLoadsTheMenu() {
		Play p = PlayLevel(14);
		// Level 14's target is 7500.
		Assert.Equal("0/7500", p.score.text);
		Host.Key(KeyCode.Escape);
		Host.Frames(3);
		Assert.Equal(16, Application.loadedLevel);
	}

	[Fact]
	public void ContainerSpawnsCreaturesAtTheLevelRateAcrossTheScreen() {
		// For each level, 20 frames of 0.1 s give 2 s of spawning: level 1 makes 3 creatures, 15
		// makes 6 and 16 makes 5.
		foreach (int level in new[] { 1, 15, 16 }) {
			Scene.Start(index => {
				instantiate spawner = Levels.Add<instantiate>("Container");
				spawner.ballsArray = new[] { Creature("Red").transform, Creature("Blue").transform };
				spawner.transform.position = new Vector3(0, 6, 0);
			}, level);
			Host.frameTime = 0.1f;
			Host.Frames(20);
			Transform[] spawned = GameObject.Find("Container").transform.Cast<Transform>().ToArray();
			Assert.Equal(level == 1 ? 3 : level == 15 ? 6 : 5, spawned.Length);
			// Each spawn keeps x within 1.1 × 16 / 9 ≈ 1.96 units of the centre and is scaled to
			// 0.72.
			Assert.All(spawned, t => Assert.True(t.name.EndsWith("(Clone)") && Math.Abs(t.position.x) < 1.1f * 16 / 9 && Math.Abs(t.localScale.x - 0.72f) < 1e-4f));
		}
	}

	[Fact]
	public void CreaturesReachingTheBottomCostLivesAndTheLastEndsTheGameOnce() {
		Play p = PlayLevel(1);
		GameObject red = Creature("Red");
		GameObject idle = Place(red, 0, 0);
		// A named clip lets the die sound be counted below.
		p.killer.dieSound = new AudioClip { name = "die" };
		// Two creatures start below the centre at x −3 and two above at x 3, and all four are left
		// to fall.
		foreach (float height in new[] { -3, -1, 1, 1.1f }) Place(red, height < 0 ? -3 : 3, height, true);
		// Lives first read 2, and later clicks are disabled when the game ends.
		Scene.Until(() => p.lives.text == "2");
		Scene.Until(() => !p.clicks.enabled);
		Assert.False(p.clock.enabled || p.container.GetComponent<instantiate>().enabled);
		Assert.Equal("squirrel_tail_Rig@crazy hand gesture - loop", idle.transform.Find("squirrel_tail_Rig").animation.playing);
		// 170 frames later the idle creature is destroyed and the lost picture, restart and menu
		// show, and the die sound has played once for all the falls.
		Host.Frames(170);
		Assert.False(idle);
		Assert.True(p.endPicture.enabled && p.endPicture.texture.name == "lost" && p.restart.activeSelf && p.menu.activeSelf);
		Assert.Single(p.killer.audio.played, clip => clip && clip.name == "die");
	}

	[Fact]
	public void ClockAtZeroWithEnoughScoreWinsAndSavesProgressOnlyUpward() {
		foreach (int saved in new[] { 0, 5 }) {
			// testApp is set and the saved level written inside setUp, before the level's scripts
			// start.
			Play p = PlayLevel(2, () => { GameObject.Find("Clock").GetComponent<winLost>().testApp = true; PlayerPrefs.SetInt("killredlevel", saved); });
			GameObject creature = Place(Creature("Red"), 0, 0);
			p.score.text = "20/2500";
			// With 0.5 s frames, 20 frames are 10 s of play, by which time the clock reads 0.
			Host.frameTime = 0.5f;
			Host.Frames(20);
			Assert.Equal("0", p.clock.guiText.text);
			Assert.True(p.winPicture.enabled && p.next.activeSelf && p.menu.activeSelf && !p.clicks.enabled);
			// Saved progress only rises: 0 becomes level 2, while 5 stays 5.
			Assert.Equal(Math.Max(saved, 2), PlayerPrefs.GetInt("killredlevel"));
			Assert.Equal("squirrel_tail_Rig@hip hop runningman dance - loop", creature.transform.Find("squirrel_tail_Rig").animation.playing);
			// Thirteen more frames and the dancing creature is destroyed.
			Host.Frames(13);
			Assert.False(creature);
		}
	}

	[Fact]
	public void ClockAtZeroWithoutEnoughScoreLoses() {
		Play p = PlayLevel(1);
		GameObject creature = Place(Creature("Red"), 0, 0);
		// 10 points short of the 1500 target; 200 frames of 0.5 s are 100 s of play.
		p.score.text = "1490/1500";
		Host.frameTime = 0.5f;
		Host.Frames(200);
		Assert.False(killer.enable || p.clicks.enabled || p.winPicture.enabled);
		Assert.Equal("squirrel_tail_Rig@crazy hand gesture - loop", creature.transform.Find("squirrel_tail_Rig").animation.playing);
		Host.Frames(6);
		Assert.False(creature);
		Assert.True(p.endPicture.enabled && p.restart.activeSelf && p.menu.activeSelf && !p.next.activeSelf);
		// A loss saves no progress.
		Assert.Equal(0, PlayerPrefs.GetInt("killredlevel"));
	}

	[Fact]
	public void LevelLabelFontBandAndTextColour() {
		GUIText label = null, band = null, coloured = null;
		Scene.Start(level => {
			label = Levels.Add<GUIText>("Level");
			// Fifteen labels, Level 1 to Level 15; on level 12 the Level text becomes the twelfth
			// label's and is offset 22 pixels left.
			label.gameObject.AddComponent<levelChange>().guiTextArray = Enumerable.Range(1, 15).Select(i => {
				GUIText text = Levels.Add<GUIText>("Label " + i);
				text.text = "Level " + i;
				return text;
			}).ToArray();
			band = Levels.Add<GUIText>("Band");
			// Three font sizes, of which this screen gets the medium one; fontColor tints the
			// band's material.
			gui fonts = band.gameObject.AddComponent<gui>();
			fonts.SmallFont = new Font { name = "small" };
			fonts.MediumFont = new Font { name = "medium" };
			fonts.LargeFont = new Font { name = "large" };
			fonts.fontColor = Color.red;
			coloured = Levels.Add<GUIText>("Coloured");
			coloured.gameObject.AddComponent<guitextcolor>().color = Color.blue;
		}, 12);
		Host.Frame();
		Assert.Equal("Level 12", label.text);
		Assert.Equal(-22, label.pixelOffset.x);
		Assert.Equal("medium", band.font.name);
		Assert.Equal(Color.red, band.material.color);
		Assert.Equal(Color.blue, coloured.material.color);
	}

	[Fact]
	public void LevelSelectUnlocksSavedLevelsAndIgnoresClicksOnLockedOnes() {
		Scene.Start(level => {
			// Saved level 2 unlocks buttons 1 to 3, and button 4 shows the lock texture.
			PlayerPrefs.SetInt("killredlevel", 2);
			Levels.Build(level);
		}, 16);
		Host.Frame();
		Assert.Equal(new[] { "level 1", "level 2", "level 3", "lock" }, new[] { "1", "2", "3", "4" }.Select(name => GameObject.Find(name).renderer.material.mainTexture.name));
		// (642, 108) is on a locked button, so the menu stays; (480, 108) loads level 3.
		Host.Click(642, 108);
		Host.Frames(3);
		Assert.Equal(16, Application.loadedLevel);
		Host.Click(480, 108);
		Host.Frames(3);
		Assert.Equal(3, Application.loadedLevel);
	}

	/// <summary>The levels loaded, starting at level 5, after a click at (x, y) on what build made.</summary>
	static int[] LoadsAfterClick(Action build, float x, float y) {
		System.Collections.Generic.List<int> loaded = new System.Collections.Generic.List<int>();
		Scene.Start(level => {
			// Every loaded level is recorded, so the array starts with 5 and then holds whatever
			// the click loaded.
			loaded.Add(level);
			if (level == 5) build();
		}, 5);
		Host.Frame();
		Host.Click(x, y);
		Host.Frames(3);
		return loaded.ToArray();
	}

	/// <summary>
	/// Adds a camera and a box collider named Button that carries script T; the tests click it at
	/// (480, 270).
	/// </summary>
	static void Collider<T>() where T : Component {
		Levels.MainCamera();
		Levels.Add<BoxCollider>("Button").gameObject.AddComponent<T>();
	}

	[Fact]
	public void NavigationButtonsLoadTheirLevels() {
		// Restart reloads 5 and next goes to 6, while back, start and the icon button all go to
		// the menu, level 16.
		Assert.Equal(new[] { 5, 5 }, LoadsAfterClick(() => Levels.Add<restart>("Restart").guiSkin = new GUISkin(), 400, 420));
		Assert.Equal(new[] { 5, 6 }, LoadsAfterClick(() => Levels.Add<nextlevel>("Next").guiSkin = new GUISkin(), 400, 420));
		Assert.Equal(new[] { 5, 16 }, LoadsAfterClick(() => Levels.Add<backtomenu>("Back").guiSkin = new GUISkin(), 200, 70));
		Assert.Equal(new[] { 5, 16 }, LoadsAfterClick(Collider<startbutton>, 480, 270));
		Assert.Equal(new[] { 5, 16 }, LoadsAfterClick(Collider<IconBacktomenu>, 480, 270));
	}

	[Fact]
	public void SplashFadesInThenOutThenLoadsLevelOne() {
		Renderer splash = null;
		Scene.Start(level => {
			if (level != 0) return;
			splash = Levels.Add<Renderer>("Splash");
			splash.material.color = new Color(1, 1, 1, 0);
			splash.gameObject.AddComponent<FadeOutAndLoad>();
		}, 0);
		Host.frameTime = 0.1f;
		float highest = 0, atLoad = -1;
		// The loop ends when the splash is destroyed by the level load; atLoad keeps the alpha
		// from the first frame a load is pending, and from then on the alpha must not change.
		while (splash) {
			highest = Math.Max(highest, splash.material.color.a);
			if (Application.isLoadingLevel && atLoad < 0) atLoad = splash.material.color.a;
			if (atLoad >= 0) Assert.Equal(atLoad, splash.material.color.a);
			Host.Frame();
		}
		// With 0.1 s frames the fade rose above 0.9 and took over 5 s before level 1 loaded.
		Assert.True(highest > 0.9f && Time.time > 5);
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void TouchIsSentAsAClickToWhatItHits() {
		Scene.Start(level => {
			if (level != 5) return;
			Collider<startbutton>();
			// onMouseDown on the camera turns the touch into a click on the collider it hits.
			GameObject.Find("Main Camera").AddComponent<onMouseDown>();
		}, 5);
		Host.Frames(3);
		Host.Touch(480, 270);
		Host.Frames(3);
		Assert.Equal(16, Application.loadedLevel);
	}

	[Fact]
	public void ClickPlaysItsSoundThenDestroysTheObject() {
		Scene.Start(level => {
			Collider<click>();
			GameObject.Find("Button").AddComponent<AudioSource>();
		});
		AudioSource sound = GameObject.Find("Button").audio;
		// The sound plays on the click frame; the object still exists 5 frames later and is gone
		// after 11.
		Host.Click(480, 270);
		Host.Frame();
		Assert.True(sound.isPlaying);
		Host.Frames(4);
		Assert.True(sound);
		Host.Frames(6);
		Assert.False(sound);
	}

	[Fact]
	public void CollisionPlaysTheSoundAtTheStepVolume() {
		ballsound ball = null;
		Scene.Start(level => {
			Levels.Add<BoxCollider>("Floor").transform.position = new Vector3(0, -2, 0);
			ball = Levels.Add<ballsound>("Ball");
			ball.gameObject.AddComponent<BoxCollider>();
			ball.gameObject.AddComponent<Rigidbody>();
			ball.gameObject.AddComponent<AudioSource>();
			ball.collisionSound = new AudioClip { name = "bump" };
		});
		// The ball falls onto the floor 2 units below and bumps at volume 0.7; raised by 1 after
		// the sound ends, it bumps again at 0.4.
		Scene.Until(() => ball.audio.isPlaying);
		Assert.Equal("bump", ball.audio.played.Single().name);
		Assert.Equal(0.7f, ball.audio.volume);
		Scene.Until(() => !ball.audio.isPlaying);
		ball.transform.position += new Vector3(0, 1, 0);
		Scene.Until(() => ball.audio.isPlaying);
		Assert.Equal(2, ball.audio.played.Count);
		Assert.Equal(0.4f, ball.audio.volume);
	}

	[Fact]
	public void MenuCreaturesPlayTheirSequenceAndStartItAgain() {
		Animation mon = null;
		Scene.Start(level => {
			Levels.Add<animateObject>("Animals");
			mon = Levels.Add<Animation>("mini-mon_1_animations");
			mon.transform.parent = GameObject.Find("Animals").transform;
		}, 16);
		System.Collections.Generic.List<string> clips = new System.Collections.Generic.List<string>();
		// With 0.25 s frames, clips collects each change of the playing clip; the eight-clip
		// sequence starts again at walk_01.
		Host.frameTime = 0.25f;
		for (int i = 0; i < 40; i++) {
			Host.Frame();
			if (clips.LastOrDefault() != mon.playing) clips.Add(mon.playing);
		}
		Assert.Equal(new[] { "walk_01", "run_02", "run_03", "jump_03", "death_02", "up_02", "action_04", "idle_01", "walk_01", "run_02" }, clips.Take(10));
	}

	[Fact]
	public void AliensBlinkForATenthOfASecond() {
		Texture open = new Texture2D(8, 8), closed = new Texture2D(8, 8);
		Renderer alien = null;
		Scene.Start(level => {
			moveFish eyes = Levels.Add<moveFish>("Aliens");
			eyes.openEyes = open;
			eyes.closedEyes = closed;
			alien = Levels.Add<Renderer>("Alien");
			alien.transform.parent = eyes.transform;
		});
		// A fixed seed makes the blink timing repeatable, and the loop waits up to 5000 frames for
		// the eyes to close.
		UnityEngine.Random.seed = 7;
		for (int i = 0; i < 5000 && alien.material.mainTexture != closed; i++) Host.Frame();
		// Seven frames later the eyes are open again.
		Host.Frames(7);
		Assert.Equal(open, alien.material.mainTexture);
	}

	[Fact]
	public void SmallScriptsSpinLockPlaceSwapAndKeepTheirSettings() {
		GameObject thing = null;
		Scene.Start(level => {
			thing = new GameObject("Thing");
			thing.AddComponent<ObjectSpin>().DegreesZ = 90;
			thing.AddComponent<GUITexture>();
			GUITexturePlacingFire placing = thing.AddComponent<GUITexturePlacingFire>();
			placing.xfactor = placing.yfactor = 1;
			placing.xdistancefact = placing.ydistancefact = 1;
			startnewgame button = thing.AddComponent<startnewgame>();
			button.texturaover = new Texture2D(8, 8) { name = "over" };
			GameObject ball = new GameObject("Ball");
			ball.AddComponent<Rigidbody>().useGravity = false;
			ball.AddComponent<zlock>();
			ball.transform.position = new Vector3(1, 2, 3);
			ball.transform.rotation = new Quaternion(0, 0, 0.6f, 0.8f);
			thing.AddComponent<AdMobGUIManager>();
		});
		// Status Start is set to 1 before Escape, and 0 is expected afterwards.
		PlayerPrefs.SetInt("Status Start", 1);
		thing.SendMessage("FingerOver");
		Host.Key(KeyCode.Escape);
		Host.Frames(60);
		// Up turned to −x is a 90° turn about z, the DegreesZ that was set.
		Assert.True((thing.transform.rotation * Vector3.up).x < -0.999f);
		// The inset expected with all factors set to 1.
		Assert.Equal("320,180 200x50", thing.guiTexture.pixelInset.ToString());
		// FingerOver swaps in the texturaover texture.
		Assert.Equal("over", thing.guiTexture.texture.name);
		Assert.Equal(0, PlayerPrefs.GetInt("Status Start"));
		Transform ballTransform = GameObject.Find("Ball").transform;
		// zlock zeroes the z position and the z rotation while x and y stay.
		Assert.Equal(new[] { 1f, 2f, 0f, 0f }, new[] { ballTransform.position.x, ballTransform.position.y, ballTransform.position.z, ballTransform.rotation.z });
		AdMobGUIManager settings = thing.GetComponent<AdMobGUIManager>();
		// The AdMobGUIManager defaults: landscape, with no excluded levels.
		Assert.True(settings.isLandscape && settings.dontShowBannerOnLevel.Length == 0);
	}
}
