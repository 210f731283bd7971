using System;
using System.Net;
using System.Net.Http;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs each test in a fresh engine stand-in with the game's build order.</summary>
public static class Scene {
	public static readonly string[] Levels = { "PrePostAd", "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11", "12", "13", "14", "15", "main" };
	static int adServerPort;

	/// <summary>Builds with build at every level load, starting at the given level; unpaced unless ads are fetched.</summary>
	public static void Start(Action<int> build, int level = 1, RuntimePlatform platform = RuntimePlatform.WindowsEditor, bool adServer = false) {
		Host.Reset();
		PlayerPrefs.DeleteAll();
		Application.platform = platform;
		Host.paced = adServer;
		if (adServer && adServerPort == 0) {
			adServerPort = new AdServer().Start(0);
			HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + adServerPort);
		}
		Host.Load(Levels, build, level);
	}

	public static T Add<T>(string name) where T : Component {
		return new GameObject(name).AddComponent<T>();
	}
}
