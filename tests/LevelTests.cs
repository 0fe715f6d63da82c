using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in's scene is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays the example's level on an empty scene and reads the stand-in's console.</summary>
public abstract class LevelTest {
	/// <summary>
	/// Console output goes here for the whole test, including the level's setup.
	/// </summary>
	protected readonly StringWriter screen = new StringWriter();
	protected readonly Level level;
	protected gamecontroll gui => level.gui;

	protected LevelTest () {
		// The scene is static, so it is emptied before each new level.
		Engine.Reset();
		Console.SetOut(screen);
		level = new Level();
		// One frame runs so the components are running before the test starts.
		Run(Level.FrameSeconds);
	}

	protected static void Run (float seconds) {
		for (float t = 0; t < seconds; t += Level.FrameSeconds) Engine.Frame(Level.FrameSeconds);
	}

	protected void PlayerAt (float x, float z, float seconds = 0.1f) {
		level.player.transform.position = new Vector3(x, 0, z);
		Run(seconds);
	}

	protected bool Shown (string line) => screen.ToString().Contains(line);
}

public class LevelTests : LevelTest {
	[Fact]
	public void TimeBarAndTextCountDownToGameOver () {
		Run(15);
		// 15 of 30 s gives 50%.
		Assert.Equal("50%", gui.text_percentage.text);
		// The full bar is 800 / 5.5172, about 145 pixels, so half time leaves about 72.5.
		Assert.Equal(Screen.width / 5.5172f / 2, gui.gui_time_bar.pixelInset.width, 2);
		Run(15);
		Assert.Equal("0%", gui.text_percentage.text);
		Assert.True(gui.gameover_window.active);
		Assert.False(gui.Game_Play_window.active);
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void CandyCountsPlaysAndGoes () {
		PlayerAt(1, 0);
		Assert.Equal("1/4", gui.text_coins.text);
		Assert.True(Shown("Candy sound: sound played"));
		Assert.Equal(3, Engine.objects.Count(o => o.tag == "Candy"));
	}

	[Fact]
	public void NoSoundWithSoundOff () {
		PlayerPrefs.SetInt("sound", 0);
		PlayerAt(1, 0);
		PlayerAt(3.2f, 0);
		Assert.Equal("2/4", gui.text_coins.text);
		Assert.Same(gui.tex_key, gui.gui_key.texture);
		Assert.False(Shown("sound played"));
	}

	[Fact]
	public void KeyShowsItsIconPlaysAndGoes () {
		PlayerAt(3.2f, 0);
		Assert.Same(gui.tex_key, gui.gui_key.texture);
		Assert.True(Shown("Key sound: sound played"));
		Assert.Null(GameObject.Find("key"));
	}

	[Fact]
	public void BoxWithTheKeyCompletesTheLevel () {
		// This route takes the candies at 1.5 and 2.5 and the key, then reaches the box. That is 2
		// of 4 candies, which gives 2 stars.
		level.Play(new() { new Vector3(2, 0, 0), new Vector3(4, 0, 0) });
		Assert.True(Shown("Box: animation open_box played\nDoor sound: sound played"));
		Assert.Same(gui.tex_Stars[2], gui.gui_stars.texture);
		Assert.True(gui.Game_completed.active);
		Assert.False(gui.Game_Play_window.active);
		Assert.Equal(2, PlayerPrefs.GetInt("LevelStars1"));
		Assert.Equal(2, PlayerPrefs.GetInt("Total_unlock_levels"));
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void BoxWithoutTheKeyShowsTheHintAndStaysShut () {
		PlayerAt(4.5f, 0, 2);
		Assert.True(Shown("Pick up all hint: animation pickupall thinks played"));
		Assert.False(Shown("open_box"));
		Assert.False(gui.Game_completed.active);
		// Time keeps running, because the level goes on.
		Assert.Equal(1, Time.timeScale);
	}

	/// <summary>
	/// With 10 coins: 80% gives 3 stars, 50% gives 2, 30% gives 1 and 20% gives 0.
	/// </summary>
	[Theory]
	[InlineData(8, 3)]
	[InlineData(5, 2)]
	[InlineData(3, 1)]
	[InlineData(2, 0)]
	public void StarsFollowTheCoinShare (int coins, int stars) {
		gui.total_coins = 10;
		gui.coins_get = coins;
		gui.key_pick_up();
		gui.SendMessage("check_box");
		Run(1.1f);
		Assert.Same(gui.tex_Stars[stars], gui.gui_stars.texture);
	}

	[Fact]
	public void SavedStarsAndUnlocksAreNeverLowered () {
		// These saved values are higher than the ones this completion would write.
		PlayerPrefs.SetInt("LevelStars1", 3);
		PlayerPrefs.SetInt("Total_unlock_levels", 5);
		level.Play(new() { new Vector3(2, 0, 0), new Vector3(4, 0, 0) });
		Assert.True(gui.Game_completed.active);
		Assert.Equal(3, PlayerPrefs.GetInt("LevelStars1"));
		Assert.Equal(5, PlayerPrefs.GetInt("Total_unlock_levels"));
	}
}
