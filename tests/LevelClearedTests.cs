/*
 * Tests of the level-cleared popup: the rating from time and truck, the stopped game and its ad,
 * unlocking the next level, the running total sent to the leaderboard, and clearing the last
 * level. Clear sets the total time directly instead of driving the truck, asks the game to show
 * the popup, then waits 0.3 s for it.
 */
using System;
using UnityEngine;
using Xunit;
using static Play;

public class LevelClearedTests {
	static void Clear(int seconds) {
		Game.tsTotalTime = TimeSpan.FromSeconds(seconds);
		Find("scriptObject").SendMessage("showLevelCleared");
		Frames(0.3f);
	}

	/// <summary>
	/// Reads truck 0's lock entry for a level; below, "2" marks a cleared level and "1" an open
	/// one.
	/// </summary>
	static string Lock(int level) => CommonFunctions.getGameDictionaryData("level" + level + "player0locked");

	[Theory]
	[InlineData(0, 60, 1000)]
	[InlineData(0, 63, 850)]
	[InlineData(0, 66, 750)]
	[InlineData(0, 69, 650)]
	[InlineData(0, 70, 250)]
	[InlineData(1, 60, 1500)]
	[InlineData(2, 60, 1800)]
	[InlineData(3, 70, 525)]
	public void RatingComparesTheTimeWithTheLevelsBestAndAddsTheTrucksBonus(int car, int seconds, int rating) {
		Start("gameplay", car);
		Clear(seconds);
		Assert.Equal("Level Ratings\n" + rating, Text("popuplevelcleared/lblScore"));
	}

	[Fact]
	public void ClearingStopsTheGameShowsThePopupAndUnlocksTheNextLevel() {
		Start("gameplay");
		int ads = InterstitialAds.Shown;
		Clear(60);
		Assert.True(gameplay.isGameStopped);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(1, Find("popuplevelcleared").transform.localScale.y);
		Assert.Equal("Time - 00:00", Text("popuplevelcleared/lblTime"));
		Assert.Equal(ads + 1, InterstitialAds.Shown);
		// Clearing level 0 marks it cleared, opens level 1 and leaves level 2 closed.
		Assert.Equal(new[] { "2", "1", "0" }, new[] { Lock(0), Lock(1), Lock(2) });
		Tap("btnLCDone");
		Assert.Equal(1, levelselection.selectedLevel);
		Assert.Equal("2", Text("dispLevel"));
	}

	[Fact]
	public void TotalRunsOnAcrossClearsAndReachesTheLeaderboard() {
		Start("gameplay");
		Clear(60);
		Tap("btnLCRestart");
		Clear(70);
		// Ratings add up across clears: 1000 at 60 s plus 250 at 70 s gives 1250.
		Assert.Equal("Total Ratings\n1250", Text("popuplevelcleared/lblTotalScore"));
		Assert.Equal(1250, PlayerPrefs.GetInt("totalscore"));
		Assert.Equal(1250, GooglePlayManager.Instance.Scores[CommonFunctions.gpRatingId]);
	}

	[Fact]
	public void LastLevelUnlocksNothingAndDoneWrapsToTheFirst() {
		New();
		CommonFunctions.changeGameDictionary("level9player0locked", "1");
		levelselection.selectedLevel = 9;
		Load("gameplay");
		Clear(60);
		// Level 9 is the last: its own entry stays "1" and no other level is opened.
		Assert.Equal("1", Lock(9));
		Assert.Equal("1", Lock(0));
		Tap("btnLCDone");
		Assert.Equal(0, levelselection.selectedLevel);
	}
}
