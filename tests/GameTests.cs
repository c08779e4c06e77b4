using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's state is static: the tests of this one class run one at a time, each in a new scene.
public class GameTests : IDisposable {
	MENU_GAME menu;

	public GameTests() {
		Host.PrefsFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
		menu = Program.Build();
		Host.Frame();
	}

	public void Dispose() {
		Host.End();
		Host.Quit = false;
	}

	[Fact]
	public void LaunchShowsMainMenuWithTimeFrozen() {
		Assert.True(menu.Menu[0].activeSelf);
		Assert.False(menu.Menu[1].activeSelf || menu.Menu[2].activeSelf);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal("0", menu.ScoreText.text);
		Assert.Equal("0", menu.BestScoreText.text);
	}
}
