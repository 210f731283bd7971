using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;
using Xunit;

public class SupportTests {
	[Fact]
	public void ZipEntryDataIsFoundByNameAndAbsentEntriesGiveZero() {
		string path = Path.GetTempFileName();
		try {
			using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Update)) {
				// An empty entry comes first so that the wanted entry does not sit at the start of
				// the archive.
				zip.CreateEntry("assets/first.txt", CompressionLevel.NoCompression);
				// Stored without compression because the returned offset and length are read as
				// raw bytes, which match the text only when uncompressed.
				using (Stream entry = zip.CreateEntry("assets/level.dat", CompressionLevel.NoCompression).Open()) entry.Write(Encoding.ASCII.GetBytes("level data"));
			}
			long offset, length;
			AssetStream.GetZipFileOffsetLength(path, "assets/level.dat", out offset, out length);
			byte[] data = new byte[length];
			using (FileStream file = File.OpenRead(path)) {
				file.Seek(offset, SeekOrigin.Begin);
				file.ReadExactly(data);
			}
			Assert.Equal("level data", Encoding.ASCII.GetString(data));
			// A name that is not in the archive is expected to give offset 0 and length 0 rather
			// than throw.
			AssetStream.GetZipFileOffsetLength(path, "assets/missing.dat", out offset, out length);
			Assert.Equal(new[] { 0L, 0L }, new[] { offset, length });
		} finally {
			File.Delete(path);
		}
	}

	[Fact]
	public void CameraWidensOnLandscapeScreensNarrowerThanThreeToTwo() {
		Camera view = null;
		// Runs once for each projection, each in a fresh Scene.Start; at 1024x768 (4:3) the
		// orthographic size should become 5.2 and the field of view 61.5.
		foreach (bool orthographic in new[] { true, false }) {
			Scene.Start(level => {
				Screen.SetResolution(1024, 768, true);
				view = Levels.MainCamera();
				view.orthographic = orthographic;
				view.gameObject.AddComponent<ResizeCamera>();
			});
			Assert.Equal(orthographic ? 5.2f : 61.5f, orthographic ? view.orthographicSize : view.fieldOfView, 3);
		}
	}

	[Fact]
	public void WallsStandOnTheLeftAndRightFrustumPlanes() {
		Scene.Start(level => {
			Levels.MainCamera().gameObject.AddComponent<frustum>();
			new GameObject("Left wall");
			new GameObject("Right wall");
		});
		Host.Frame();
		Transform left = GameObject.Find("Left wall").transform, right = GameObject.Find("Right wall").transform;
		// The expected x is ±5 × 16/9 ≈ ±8.889, and each wall's up vector points inward: +x on the
		// left and -x on the right.
		Assert.Equal(-5 * 16 / 9f, left.position.x, 3);
		Assert.Equal(5 * 16 / 9f, right.position.x, 3);
		Assert.Equal(1, (left.rotation * Vector3.up).x, 3);
		Assert.Equal(-1, (right.rotation * Vector3.up).x, 3);
	}

	[Fact]
	public void MonsterAnimatesAndSoundsOnlyWhileInView() {
		GameObject monster = null;
		Scene.Start(level => {
			Levels.MainCamera();
			monster = new GameObject("Monster");
			monster.AddComponent<Renderer>();
			monster.AddComponent<Animation>();
			monster.AddComponent<AudioSource>();
			monster.AddComponent<animObject>();
			Levels.Add<Animation>("mini-moving-mon_2_animations").transform.parent = monster.transform;
		});
		Host.Frame();
		Assert.True(monster.animation.enabled && monster.audio.isPlaying && monster.audio.loop);
		Assert.Equal("action_03", monster.transform.Find("mini-moving-mon_2_animations").animation.playing);
		// Moving the monster far to the side takes it out of view: sound stops after one frame,
		// but animation is only checked after 70 more.
		monster.transform.position = new Vector3(100, 0, 0);
		Host.Frame();
		Assert.False(monster.audio.isPlaying);
		Host.Frames(70);
		Assert.False(monster.animation.enabled);
	}

	[Fact]
	public void ExplosionSoundsFadesAndTakesItsRootAway() {
		GameObject root = null;
		AudioClip bang = new AudioClip { name = "bang" }, boom = new AudioClip { name = "boom" };
		Scene.Start(level => {
			root = new GameObject("Explosion");
			explode fire = Levels.Add<explode>("Fire");
			fire.gameObject.AddComponent<Renderer>();
			fire.gameObject.AddComponent<AudioSource>();
			fire.explosionClip = bang;
			fire.explosionClip2 = boom;
			fire.transform.parent = root.transform;
		});
		Host.Frame();
		AudioClip played = GameObject.Find("Fire").audio.played[0];
		Assert.True(played == bang || played == boom);
		// Counting the first frame, the root still exists after 26 frames and is gone by frame 31.
		Host.Frames(25);
		Assert.True(root);
		Host.Frames(5);
		Assert.False(root);
	}

	[Fact]
	public void LightAlphaPulsesBetweenZeroAndItsDuration() {
		Renderer glow = null;
		Scene.Start(level => {
			glow = Levels.Add<Renderer>("Glow");
			glow.transform.parent = Levels.Add<pulsingLight>("Light").transform;
		});
		// Half-second frames, so 12 frames cover 6 seconds, after which the tint alpha is expected
		// to be 4.2.
		Host.frameTime = 0.5f;
		Host.Frames(12);
		Assert.Equal(4.2f, glow.material.GetColor("_TintColor").a, 3);
	}
}
