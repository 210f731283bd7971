using UnityEngine;
using Xunit;

public class GameTests {
	[Fact]
	public void EscapeLeadsBackToTheMenu() {
		Scene.Start(level => { if (level == 3) Scene.Add<backtomenu>("Back").guiSkin = new GUISkin(); }, 3);
		Host.Key(KeyCode.Escape);
		Host.Frames(3);
		Assert.Equal("main", Application.loadedLevelName);
	}
}
