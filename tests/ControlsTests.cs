/*
 * Tests of the truck controls in the gameplay scene, each begun with Start so it runs on a fresh
 * setup with truck 0 and level 0. They act through the Play helpers: holding on-screen buttons
 * with Host.Down and Host.Up, pressing arrow keys, tilting the device, and changing options on the
 * pause popup through Settings. Results are read from the truck's Rigidbody and Car, the controls
 * flags, button material names and saved PlayerPrefs.
 */
using UnityEngine;
using Xunit;
using static Play;

public class ControlsTests {
	/// <summary>
	/// Read fresh on each use, so it gives the position after whatever frames have run.
	/// </summary>
	static Vector3 Truck => Find("truck0").transform.position;

	/// <summary>
	/// The options live on the pause popup, so it is opened first, and Continue afterwards resumes
	/// play with the new settings.
	/// </summary>
	static void Settings(params string[] buttons) {
		Tap("btnPause");
		foreach(var button in buttons) Tap(button);
		Tap("btnContinue");
	}

	[Fact]
	public void FirstAccelerateFreesTheTruckAndDrivesItForward() {
		Start("gameplay");
		var body = Get<Rigidbody>("truck0");
		// Before the first accelerate, the truck's Z position is frozen.
		Assert.Equal(RigidbodyConstraints.FreezePositionZ, body.constraints);
		Host.Down(Find("btnAccelerate"));
		Frames(1);
		Assert.Equal(RigidbodyConstraints.None, body.constraints);
		Assert.Equal(1, Get<Car>("truck0").motorInput);
		Assert.True(Truck.z > 1);
		Host.Up(Find("btnAccelerate"));
		// No frame is stepped after the release, so motorInput must drop to 0 the moment Host.Up
		// is called.
		Assert.Equal(0, Get<Car>("truck0").motorInput);
	}

	[Fact]
	public void GearReversesAndBrakeStops() {
		Start("gameplay");
		Tap("btnGearBox");
		Assert.Equal("gearReverse", Material("btnGearBox"));
		Host.Down(Find("btnAccelerate"));
		Frames(1);
		Assert.Equal(-1, Get<Car>("truck0").motorInput);
		// In reverse the same button gives motorInput -1 and drives the truck backwards along Z.
		Assert.True(Truck.z < -1);
		Host.Up(Find("btnAccelerate"));
		Host.Down(Find("btnBrake"));
		Frames(1);
		Assert.Equal(0, Get<Rigidbody>("truck0").velocity.z);
	}

	[Fact]
	public void ArrowKeysAccelerateAndBrake() {
		Start("gameplay");
		Host.Press(KeyCode.UpArrow);
		Frames(0.5f);
		Assert.Equal(RigidbodyConstraints.None, Get<Rigidbody>("truck0").constraints);
		Assert.True(Controls.isAccelerate);
		Host.Release(KeyCode.UpArrow);
		// At least one frame passes, so Up is released before Down is pressed.
		Frames(0.02f);
		Host.Press(KeyCode.DownArrow);
		Frames(1);
		Assert.True(Controls.isBrake && !Controls.isAccelerate);
		Assert.Equal(0, Get<Car>("truck0").motorInput);
		Assert.Equal(0, Get<Rigidbody>("truck0").velocity.z);
	}

	[Fact]
	public void WheelSteersByTiltFromItsCentreAndButtonsSteerInLayoutZero() {
		Start("gameplay");
		Host.Tilt(0.1f);
		Settings("btnControl2");
		// After the wheel layout is chosen at a tilt of 0.1, tilting to 0.3 steers right and
		// carries the truck past x 0.1 within two seconds.
		Host.Tilt(0.3f);
		Host.Down(Find("btnAccelerate"));
		Frames(2);
		Assert.True(Truck.x > 0.1f);
		// Tilt goes back to 0.1 before layout 0, so the leftward velocity comes from btnLeft
		// alone.
		Host.Tilt(0.1f);
		Settings("btnControl0");
		Host.Down(Find("btnLeft"));
		Frames(2);
		Assert.True(Get<Rigidbody>("truck0").velocity.x < 0);
	}

	[Fact]
	public void LayoutsAndSidesPlaceAndShowTheControls() {
		Start("gameplay");
		Assert.True(Active("btnSteering") && !Active("btnLeft"));
		// The default side places brake at x = 2 × 16/9 / 1.5 ≈ 2.370, checked to three decimals.
		Assert.Equal(2 * 16f / 9f / 1.5f, Find("btnBrake").transform.localPosition.x, 3);
		Settings("btnControl0");
		Assert.True(Active("btnLeft") && Active("btnRight") && !Active("btnSteering"));
		Assert.Equal("btnSelected", Material("btnControl0"));
		Settings("btnControl1", "btnSide1");
		Assert.False(Active("btnLeft") || Active("btnSteering"));
		// On side 1, accelerate sits at -3 × 16/9 / 1.5 ≈ -3.556.
		Assert.Equal(-3 * 16f / 9f / 1.5f, Find("btnAccelerate").transform.localPosition.x, 3);
		Assert.Equal(new[] { "side0Normal", "side1Selected" }, new[] { Material("btnSide0"), Material("btnSide1") });
		Assert.Equal(1, PlayerPrefs.GetInt("GameControl"));
		Assert.Equal(1, PlayerPrefs.GetInt("GameControlSide"));
	}

	[Fact]
	public void SensitivityStopsAtTheLastSquareAndAtZero() {
		Start("gameplay");
		Tap("btnPause");
		// Six taps go past the top, so the value stays at 5 and the tenth square is lit.
		for(int i = 0; i < 6; i++) Tap("btnsensitivityplus");
		Assert.Equal(5, PlayerPrefs.GetFloat("SteeringSensitivity"));
		Assert.Equal("squareOrange", Material("square10"));
		// Eleven taps down check the floor: the value stops at 0 and the first square turns white.
		for(int i = 0; i < 11; i++) Tap("btnsensitivityminus");
		Assert.Equal(0, Controls.steeringSensitivityValue);
		Assert.Equal("squareWhite", Material("square1"));
	}

	[Fact]
	public void SoundToggleIsSavedAndMutes() {
		Start("gameplay");
		Assert.Equal("btnNormal", Material("btnSound"));
		Settings("btnSound");
		Assert.Equal(1, PlayerPrefs.GetInt("GameSound"));
		Assert.Equal("btnSelected", Material("btnSound"));
		Frames(0.1f);
		Assert.True(Get<AudioSource>("sndCar").isPlaying);
		Settings("btnSound");
		Assert.Equal(0, PlayerPrefs.GetInt("GameSound"));
		// Turning sound off sets the global AudioListener volume to 0 as well as saving 0.
		Assert.Equal(0, AudioListener.volume);
	}
}
