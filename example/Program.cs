// The start: does the engine's part and no more. It builds each scene that the scripts expect (objects, names,
// tags, components and the public fields that the scene files would set), runs frames in real time and reads
// typed commands from standard input. Art is blank: materials are plain named materials.
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;

/// <summary>
/// Drives the game from the console. Setup registers the scene builders. Each command then changes
/// input or objects, and one or more frames run so the scripts react before the next line is read.
/// </summary>
public static class Program {
	/// <summary>
	/// Seconds per frame. It is both the deltaTime the scripts get and the real pause in wait, so
	/// wait 1 runs about 50 frames with a 20 ms sleep after each.
	/// </summary>
	public const float Step = 0.02f;
	static readonly string[] moreGamesLinks = { "https://example.com/more-games" };

	public static void Main() {
		// Builders must be registered first, because LoadLevel only queues the name and the scene
		// is built at the end of the following frame.
		Setup();
		Application.LoadLevel("carselection");
		Frame();
		string line;
		while((line = Console.ReadLine()) != null) {
			line = line.Trim();
			int space = line.IndexOf(' ');
			// Splits at the first space, so "send scriptObject OnClick" gives command send and
			// rest "scriptObject OnClick". An empty line gives an empty command, which prints the
			// help.
			string command = space < 0 ? line : line.Substring(0, space), rest = space < 0 ? "" : line.Substring(space + 1).Trim();
			if(command == "quit") break;
			// Bad names, numbers or keys, and exceptions thrown by scripts during the frames, end
			// only this command; the loop goes on with the next line.
			try { Run(command, rest); }
			catch(Exception e) { Console.WriteLine("error: " + e.Message); }
		}
	}

	/// <summary>One frame; after a level load, one more so that the new scene has started.</summary>
	public static void Frame() {
		// Host.Frame is true only when the frame ended by building a queued level. The extra frame
		// runs that scene's Awake and Start, so the next command meets a started scene.
		if(!Host.Frame(Step)) return;
		Console.WriteLine("scene " + Application.loadedLevelName);
		Host.Frame(Step);
	}

	static void Run(string command, string rest) {
		// Splits rest at its last space for send, enter and exit, so "a/b c" gives path a/b and
		// word c. With no space, both are the whole of rest.
		int last = rest.LastIndexOf(' ');
		string path = last < 0 ? rest : rest.Substring(0, last), word = rest.Substring(last + 1);
		switch(command) {
			// Only queues the level; the frame at the end of Run builds it.
			case "load": Application.LoadLevel(rest); break;
			// Down and Up are both sent before the frame, so TouchDown and TouchUp handlers run
			// ahead of the next Update.
			case "tap": Host.Tap(Find(rest)); break;
			case "down": Host.Down(Find(rest)); break;
			case "up": Host.Up(Find(rest)); break;
			// Only UpArrow and DownArrow parse. The key reads as down in the next frame only,
			// since Host swaps its pending keys into Input at the start of each frame.
			case "press": Host.Press(Enum.Parse<KeyCode>(rest)); break;
			case "release": Host.Release(Enum.Parse<KeyCode>(rest)); break;
			// Sets the x of Input.acceleration, which SteeringControl measures from its centre.
			// The invariant culture keeps "0.5" readable under any locale.
			case "tilt": Host.Tilt(float.Parse(rest, CultureInfo.InvariantCulture)); break;
			case "net": Host.SetNetwork(rest == "on"); break;
			case "send": Find(path).SendMessage(word); break;
			// Every component of the first object gets OnTriggerEnter with the second object's
			// Collider. With no Collider the argument is null, which still fits a reference-type
			// parameter.
			case "enter": Find(path).SendMessage("OnTriggerEnter", Find(word).GetComponent<Collider>()); break;
			case "exit": Find(path).SendMessage("OnTriggerExit", Find(word).GetComponent<Collider>()); break;
			case "show": Show(Find(rest)); return;
			// Runs frames paced in real time and skips the closing frame. Zero or a negative count
			// runs none.
			case "wait":
				for(float t = float.Parse(rest, CultureInfo.InvariantCulture); t > 0; t -= Step) {
					Frame();
					Thread.Sleep((int)(Step * 1000));
				}
				return;
			default: Console.WriteLine("commands: load SCENE, tap|down|up PATH, press|release KEY, tilt X, wait SECONDS, send PATH METHOD, enter|exit PATH OTHER, net on|off, show PATH, quit"); return;
		}
		// One frame after each other command lets the scripts react and any queued level load.
		Frame();
	}

	/// <summary>
	/// Host.Find also returns inactive objects, so closed popups can be shown. A tap on one still
	/// does nothing, since Touch needs an active object.
	/// </summary>
	static GameObject Find(string path) => Host.Find(path) ?? throw new ArgumentException("no object " + path);

	static void Show(GameObject go) {
		var renderer = go.GetComponent<Renderer>();
		var textMesh = go.GetComponent<TextMesh>();
		Console.WriteLine(go.name + ": active " + go.activeSelf + ", position " + go.transform.position + ", scale " + go.transform.localScale
			+ (renderer == null ? "" : ", material " + renderer.material?.name)
			+ (textMesh == null ? "" : ", text \"" + textMesh.text.Replace("\n", "\\n") + "\""));
	}

	/// <summary>Registers the scene builders and fills the store's listing, as the engine and the store would.</summary>
	public static void Setup() {
		// The menu builder makes no objects, so loading menu leaves the scene empty.
		Host.Register("carselection", CarSelection);
		Host.Register("levelselection", LevelSelection);
		Host.Register("gameplay", Gameplay);
		Host.Register("menu", () => { });
		string[] packs = { "alvar", "beadu", "clancy", "dustin" };
		string[] prices = { "$0.99", "$1.99", "$2.99", "$3.99" };
		// Ids pair with prices by index, so truckerhero.unlockalvar lists at $0.99. Billing
		// returns only ids that are both requested and listed here.
		for(int i = 0; i < packs.Length; i++) AndroidInAppPurchaseManager.Listing["truckerhero.unlock" + packs[i]] = prices[i];
	}

	/// <summary>
	/// Inactive objects stay in the host's list but get no Awake, Start or Update until they and
	/// all their parents are active.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null, bool active = true) {
		var go = new GameObject(name);
		go.transform.parent = parent?.transform;
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// Starts inactive and flattened to zero height.
	/// </summary>
	static GameObject Popup(string name, GameObject parent) {
		var popup = Make(name, parent, false);
		popup.transform.localScale = new Vector3(1, 0, 1);
		return popup;
	}

	/// <summary>
	/// The Collider lets a touch reach the button, the Renderer gives scripts a material to swap,
	/// and the returned ObserverCollider raises the touch events.
	/// </summary>
	static ObserverCollider Button(string name, GameObject parent, string tag = "Untagged") {
		var go = Make(name, parent);
		go.tag = tag;
		go.AddComponent<Collider>();
		go.AddComponent<Renderer>().material = new Material("blank");
		return go.AddComponent<ObserverCollider>();
	}

	static TextMesh Text(string name, GameObject parent) => Make(name, parent).AddComponent<TextMesh>();

	static Material[] Materials(params string[] names) => names.Select(n => new Material(n)).ToArray();

	static Camera CamGUI(float aspect) {
		// Named camGUI because AutomaticPositioning finds the camera by that name and scales a
		// control's x by aspect / 1.5. That factor is 1 here and about 1.19 in gameplay at 16/9.
		var camGUI = Make("camGUI").AddComponent<Camera>();
		camGUI.aspect = aspect;
		return camGUI;
	}

	static GameObject MainCamera() {
		var camera = Make("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		return camera;
	}

	static void CarSelection() {
		var gui = CamGUI(1.5f).gameObject;
		Make("sndButtonClick").AddComponent<AudioSource>();
		var selection = MainCamera().AddComponent<carselection>();
		selection.cameraposition = new float[] { 0, 25, 50, 75 };
		selection.moregameslink = moreGamesLinks;
		selection.popupLoading = Popup("popupLoading", gui);
		// The four tr fields below index into this array, so its order must stay.
		selection.allColliders = new[] { Button("btnBack", gui), Button("btnGo", gui), Button("btnPrevCar", gui), Button("btnNextCar", gui), Button("0", gui, "tagmoregames") };
		selection.trBtnBack = selection.allColliders[0].transform;
		selection.trBtnGo = selection.allColliders[1].transform;
		selection.trBtnPrev = selection.allColliders[2].transform;
		selection.trBtnNext = selection.allColliders[3].transform;
	}

	static void LevelSelection() {
		var camGUI = CamGUI(1.5f).gameObject;
		var levels = camGUI.AddComponent<levelselection>();
		levels.goGUI = Make("goGUI", camGUI);
		levels.matLevels = Materials("locked", "open", "cleared");
		// Names must stay level0 to level9, since levelselection parses the number after "level"
		// and builds each save key from the button name.
		levels.allColliders = Enumerable.Range(0, CommonFunctions.totalLevels).Select(i => Button("level" + i, levels.goGUI)).ToArray();
		var cash = Make("btnCash", levels.goGUI).AddComponent<btnanimation>();
		cash.goTmCash = Text("tmCash", cash.gameObject).gameObject;
		cash.goSignCash = Make("signCash", cash.gameObject);
		cash.goSignCash.transform.localScale = new Vector3(1, 0, 1);

		// Store sits at the root, not under goGUI, so hiding goGUI when a locked level is touched
		// leaves the store active.
		var store = Make("Store").AddComponent<Store>();
		levels.objStore = store;
		store.auButton = Make("sndButtonClick").AddComponent<AudioSource>();
		store.popupStore = Popup("popupStore", camGUI);
		Text("title", store.popupStore);
		store.popupStoreMessage = Popup("popupStoreMessage", camGUI);
		store.tmStoreMsg = Text("tmStoreMsg", store.popupStoreMessage);
		store.allColliders = new[] { Button("btnPurchase", store.popupStore), Button("btnStoreRestore", store.popupStore),
			Button("btnStoreBack", store.popupStore), Button("btnStoreMessageDone", store.popupStoreMessage) };
		store.btnStorePurchase = store.allColliders[0].gameObject;
		store.btnStoreRestore = store.allColliders[1].gameObject;
		store.btnStoreMessageDone = store.allColliders[3].gameObject;
		store.matBtnNormal = new Material("btnNormal");
		store.matBtnSel = new Material("btnSelected");
	}

	static void Gameplay() {
		var camGUI = CamGUI(16f / 9f);
		var gui = camGUI.gameObject;
		Make("sndButtonClick").AddComponent<AudioSource>();
		Make("sndCar").AddComponent<AudioSource>();
		MainCamera().AddComponent<SmoothFollow>();
		var levelsNew = Make("LevelsNew");

		var play = Make("scriptObject").AddComponent<gameplay>();
		// Each level starts inactive under LevelsNew with four mode children.
		play.levels = Enumerable.Range(0, CommonFunctions.totalLevels).Select(i => {
			var level = Make("level" + i, levelsNew, false);
			for(int mode = 0; mode < 4; mode++) Make("mode" + mode, level);
			return level;
		}).ToArray();
		GameObject Body(string name, string tag) {
			var body = Make(name, null, false);
			body.tag = tag;
			body.AddComponent<Collider>();
			return body;
		}
		// Trucks and deliveries start inactive at the root, so their scripts start only once they
		// are activated.
		play.cars = Enumerable.Range(0, CommonFunctions.totalPlayerTrucks).Select(i => Body("truck" + i, "tagplayer")).ToArray();
		foreach(var truck in play.cars) {
			// FreezePositionZ makes the host drop the z part of each move.
			truck.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ;
			truck.AddComponent<Car>();
		}
		play.delivery = Enumerable.Range(0, CommonFunctions.totalPlayerTrucks).Select(i => Body("delivery" + i, "deliverable")).ToArray();
		play.matBtnLight = new Material("btnLight");
		play.matBtnDark = new Material("btnDark");
		play.matSkyBox = Materials("skyDay", "skyEvening", "skyNight");
		play.auTruckClip = Enumerable.Range(0, CommonFunctions.totalPlayerTrucks).Select(i => new AudioClip { name = "engine" + i }).ToArray();
		play.moregameslink = moreGamesLinks;
		play.dispTime = Text("dispTime", gui);
		play.dispLevel = Text("dispLevel", gui);
		play.popupLoading = Popup("popupLoading", gui);
		play.popupMoreGames = Popup("popupMoreGames", gui);
		play.popupLevelCleared = Popup("popuplevelcleared", null);
		foreach(var label in new[] { "lblTime", "lblScore", "lblTotalScore" }) Text(label, play.popupLevelCleared);
		play.popupLevelFailed = Popup("popuplevelfailed", null);
		play.allBtns = Make("allBtns", gui);
		play.allColliders = new[] { Button("btnLCDone", play.popupLevelCleared), Button("btnLCRestart", play.popupLevelCleared),
			Button("btnLCHome", play.popupLevelCleared), Button("btnLFHome", play.popupLevelFailed), Button("btnLFReset", play.popupLevelFailed),
			Button("btnLFLevels", play.popupLevelFailed), Button("0", play.allBtns, "tagmoregames") };

		// Car and SteeringControl find this object by the name controlsUI, so the name must stay.
		var ui = Make("controlsUI", gui);
		var controls = ui.AddComponent<controls>();
		controls.camGUI = camGUI;
		Transform Control(string name) {
			var button = Button(name, ui);
			button.gameObject.AddComponent<AutomaticPositioning>();
			return button.transform;
		}
		controls.trAcc = Control("btnAccelerate");
		controls.trBrake = Control("btnBrake");
		controls.trLeft = Control("btnLeft");
		controls.trRight = Control("btnRight");
		controls.trSteering = Control("btnSteering");
		controls.trSteering.gameObject.AddComponent<SteeringControl>();
		controls.trGear = Control("btnGearBox");
		var pause = Button("btnPause", play.allBtns);
		// Each control's ObserverCollider, the one Button added, in a fixed order with btnPause
		// last.
		controls.allColliders = new[] { controls.trAcc, controls.trBrake, controls.trLeft, controls.trRight, controls.trSteering, controls.trGear, pause.transform }
			.Select(t => t.GetComponent<ObserverCollider>()).ToArray();
		controls.popupSettings = Make("popupSettings", gui, false);
		controls.popupColliders = new[] { "btnContinue", "btnRestart", "btnHome", "btnLevels", "btnControl0", "btnControl1", "btnControl2",
			"btnSide0", "btnSide1", "btnsensitivityplus", "btnsensitivityminus", "btnSound" }.Select(n => Button(n, controls.popupSettings)).ToArray();
		var bar = Make("sensitivityBar", controls.popupSettings);
		controls.trSensitivityBar = bar.transform;
		// Ten white squares, square1 to square10, make up the sensitivity bar.
		for(int i = 1; i <= 10; i++) Make("square" + i, bar).AddComponent<Renderer>().material = new Material("squareWhite");
		controls.arrMats = Materials("btnSelected", "btnNormal", "side0Selected", "side0Normal", "side1Selected", "side1Normal",
			"gearForward", "gearReverse", "squareOrange", "squareWhite", "navUp", "navDown");

		Make("ring").AddComponent<hideRing>().gameObject.AddComponent<Collider>();
		Make("deliveryZone").AddComponent<delCollider>().gameObject.AddComponent<Collider>();
		var obstacle = Make("obstacle");
		obstacle.transform.position = new Vector3(0, 0, -60);
		obstacle.AddComponent<UpDownObject>();
	}
}
