/*
 * Tests of the gameplay scene's flow: setting up a level from the chosen truck and level, the
 * clock and engine pitch, the pause panel and its buttons, the failed popup and its ad, the ring
 * and delivery zone, and a moving obstacle, plus the cash sign's animation in level selection. The
 * clock is checked through a real stopwatch, so some tests sleep the thread, because stepping
 * frames alone does not advance it.
 */
using System;
using System.Threading;
using UnityEngine;
using Xunit;
using static Play;

public class GameplayTests {
	[Fact]
	public void LevelStartShowsTheChosenTruckDeliveryAndLevel() {
		// New is used instead of Start, which would reset truck and level to 0; the choices are
		// set before Load reads them.
		New();
		carselection.selectedCar = 2;
		levelselection.selectedLevel = 3;
		// Set to 0 beforehand to show that loading gameplay restores it to 1.
		Time.timeScale = 0;
		Load("gameplay");
		Assert.True(Active("truck2") && Active("delivery2") && Active("level3"));
		Assert.False(Active("truck0"));
		for(int i = 0; i < 4; i++) Assert.False(Active("LevelsNew/level3/mode" + i));
		Assert.Same(Find("truck2").transform, SmoothFollow.target);
		Assert.StartsWith("sky", RenderSettings.skybox.name);
		// The display counts levels from one: index 3 reads "4".
		Assert.Equal("4", Text("dispLevel"));
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void ClockStartsAtFirstAccelerateAndEnginePitchFollowsIt() {
		New();
		PlayerPrefs.SetInt("GameSound", 1);
		Load("gameplay");
		var engine = Get<AudioSource>("sndCar");
		Assert.True(engine.isPlaying);
		// A real second passes before any accelerate and the clock still reads 00:00, so it has
		// not started.
		Thread.Sleep(1000);
		Frames(0.1f);
		Assert.Equal("00:00", Text("dispTime"));
		Host.Down(Find("btnAccelerate"));
		Frames(1);
		Assert.True(engine.pitch > 1.3f);
		// Once accelerate has started the clock, a real second and one frame make it read 00:01.
		Thread.Sleep(1000);
		Frames(0.02f);
		Assert.Equal("00:01", Text("dispTime"));
		Host.Up(Find("btnAccelerate"));
		Frames(1);
		Assert.True(engine.pitch < 1.0f);
	}

	[Fact]
	public void PauseFreezesTheGameAndContinueResumesIt() {
		Start("gameplay");
		Host.Down(Find("btnAccelerate"));
		Frames(0.1f);
		Tap("btnPause");
		Assert.True(gameplay.isPaused);
		Assert.Equal(0, Time.timeScale);
		Assert.True(Active("popupSettings"));
		Assert.False(Game.stopWatch.IsRunning);
		// At the starting sensitivity the pause panel's bar lights five squares.
		Assert.Equal(5, Array.FindAll(Get<Transform>("sensitivityBar").GetComponentsInChildren<Renderer>(), r => r.material.name == "squareOrange").Length);
		// A release while paused leaves isAccelerate set; only the release after Continue clears
		// it.
		Host.Up(Find("btnAccelerate"));
		Assert.True(Controls.isAccelerate);
		Tap("btnContinue");
		Assert.False(gameplay.isPaused || Active("popupSettings"));
		Assert.Equal(1, Time.timeScale);
		Assert.True(Game.stopWatch.IsRunning);
		Host.Up(Find("btnAccelerate"));
		Assert.False(Controls.isAccelerate);
	}

	[Theory]
	[InlineData("btnRestart", "gameplay")]
	[InlineData("btnHome", "menu")]
	[InlineData("btnLevels", "levelselection")]
	public void PausePanelButtonsLoadTheirScenes(string button, string scene) {
		Start("gameplay");
		Tap("btnPause");
		Tap(button);
		Assert.Equal(scene, Application.loadedLevelName);
	}

	[Fact]
	public void LevelFailedStopsTheGameShowsAnAdAndThePopup() {
		Start("gameplay");
		int ads = InterstitialAds.Shown;
		Find("scriptObject").SendMessage("showLevelFailed");
		Frames(0.3f);
		Assert.True(gameplay.isGameStopped);
		Assert.Equal(0, Time.timeScale);
		Assert.False(Active("allBtns"));
		// The popup has finished scaling up within 0.3 s of frames, even though timeScale is 0.
		Assert.Equal(1, Find("popuplevelfailed").transform.localScale.y);
		Host.Down(Find("btnAccelerate"));
		Assert.False(Controls.isAccelerate);
		// The ad is not shown at once; SpinUntil then waits up to five real seconds for it.
		Assert.Equal(ads, InterstitialAds.Shown);
		Assert.True(SpinWait.SpinUntil(() => InterstitialAds.Shown == ads + 1, 5000));
		Tap("btnLFLevels");
		Assert.Equal("levelselection", Application.loadedLevelName);
	}

	[Fact]
	public void RingHidesForTheTruckAndDeliveriesLeavingTheZoneAreLogged() {
		Start("gameplay");
		// A delivery entering the ring leaves it shown; only the truck hides it.
		Find("ring").SendMessage("OnTriggerEnter", Get<Collider>("delivery0"));
		Assert.True(Active("ring"));
		Find("ring").SendMessage("OnTriggerEnter", Get<Collider>("truck0"));
		Assert.False(Active("ring"));
		Find("deliveryZone").SendMessage("OnTriggerExit", Get<Collider>("truck0"));
		Find("deliveryZone").SendMessage("OnTriggerExit", Get<Collider>("delivery0"));
		Assert.Contains("delivery0", Log.ToString());
		// Both exits are sent, but only the delivery's is logged; no log line may end with the
		// truck's name.
		Assert.DoesNotContain("truck0\n", Log.ToString());
	}

	[Fact]
	public void ObstacleMovesBackAndForth() {
		Start("gameplay");
		Frames(3);
		// Compared to whole units, the obstacle is at z -79 after three seconds and back at -60
		// after six.
		Assert.Equal(-79, Find("obstacle").transform.position.z, 0);
		Frames(3);
		Assert.Equal(-60, Find("obstacle").transform.position.z, 0);
	}

	[Fact]
	public void CashSignKeepsAnimating() {
		Start("levelselection");
		// Samples at 2.1, 3.1 and 5.1 seconds after load fall in different phases of the
		// animation, showing it keeps running.
		Frames(2.1f);
		Assert.Equal(0, Find("tmCash").transform.localScale.x);
		Frames(1);
		Assert.Equal(0.8f, Find("signCash").transform.localScale.y, 2);
		Frames(2);
		Assert.Equal(0, Find("signCash").transform.localScale.y);
		Assert.Equal(0.2f, Find("tmCash").transform.localScale.x, 2);
	}
}
