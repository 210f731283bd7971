using System;
using System.Net;
using System.Net.Http;
using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs each test in a fresh engine stand-in with the start's build order.</summary>
public static class Scene {
	static int adServerPort;

	/// <summary>Builds with build at every level load, starting at the given level; unpaced unless ads are fetched.</summary>
	public static void Start(Action<int> build, int level = 1, RuntimePlatform platform = RuntimePlatform.WindowsEditor, bool adServer = false) {
		Host.Reset();
		PlayerPrefs.DeleteAll();
		Application.platform = platform;
		Host.paced = adServer;
		if (adServer) StartAdServer();
		Host.Load(Levels.Order, build, level);
	}

	/// <summary>Starts the ad server stand-in once, on a free port, and points the proxy setting at it.</summary>
	public static void StartAdServer() {
		if (adServerPort != 0) return;
		adServerPort = new AdServer().Start(0);
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + adServerPort);
	}

	public static GlobalVariables Globals(string query = "") {
		GlobalVariables globals = Levels.Add<GlobalVariables>("_KC Global Variable - do not destroy");
		globals.global_app_name = "mygame";
		globals.global_app_query = query;
		return globals;
	}

	/// <summary>Runs frames until done holds, for at most five seconds of frames.</summary>
	public static void Until(Func<bool> done) {
		for (int i = 0; i < 300 && !done(); i++) Host.Frame();
		Assert.True(done());
	}

	/// <summary>Runs with one host unreachable: its requests go to a closed port.</summary>
	public static void Unreachable(string host, Action run) {
		IWebProxy saved = HttpClient.DefaultProxy;
		HttpClient.DefaultProxy = new Refusing { host = host, proxy = saved };
		try {
			run();
		} finally {
			HttpClient.DefaultProxy = saved;
		}
	}

	class Refusing : IWebProxy {
		public string host;
		public IWebProxy proxy;
		public ICredentials Credentials { get; set; }
		public Uri GetProxy(Uri destination) { return destination.Host == host ? new Uri("http://127.0.0.1:9") : proxy.GetProxy(destination); }
		public bool IsBypassed(Uri host) { return false; }
	}

	/// <summary>Sets a setting that native code reads (the runtime's own copy is not seen there).</summary>
	[DllImport("libc")]
	public static extern int setenv(string name, string value, int overwrite);
}
