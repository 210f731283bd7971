/*
 * Drives a whole Android session through Program.Main with scripted console input, captures
 * everything written to the console, and checks it for the expected texture, level loads, score
 * and lives text.
 */
using System;
using System.IO;
using Xunit;

public class StartTests {
	[Fact]
	public void AndroidSessionGoesFromThePreAdThroughTheMenuToAScoredTap() {
		Scene.StartAdServer();
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetIn(new StringReader("frames 440\nscreen\nclick 480 400\nclick 156 108\nframes 360\nclick 478 417\nframes 30\nscreen\n"));
		Console.SetOut(output);
		try {
			Program.Main(new[] { "android" });
		} finally {
			// Restored in finally so that a failing run cannot leave later output captured.
			Console.SetOut(console);
		}
		string log = output.ToString();
		Assert.Contains("texture  480x320 at 0,0 960x540", log);
		Assert.Contains("Level 16 \"main\" loaded", log);
		Assert.Contains("Level 1 \"1\" loaded", log);
		Assert.Contains("text Score: 30/1500", log);
		Assert.Contains("text Lives: 1", log);
	}
}
