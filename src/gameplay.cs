/*
 * Runs one round of the driving game. On scene load it enables the chosen car, its delivery object
 * and the chosen level from the static selections, then aims the follow camera at the car. While
 * the game is neither stopped nor paused, each frame updates the time display and the engine
 * pitch. The touch colliders' events drive the button handlers, which reload scenes.
 * showLevelFailed and showLevelCleared halt play through isGameStopped and Time.timeScale. The
 * cleared path also scores the run, adds it to the saved total, reports it on Android and unlocks
 * the next level for this car.
 */
using UnityEngine;
using System.Diagnostics;

public class gameplay : MonoBehaviour {
/// <summary>
/// Started only on the first frame with acceleration held, so the clock reads 00:00 until the
/// player first accelerates.
/// </summary>
public  Stopwatch stopWatch  =  new Stopwatch(); 
	public static string selectedCar;
	public GameObject[] cars;
	public GameObject[] levels;
	public GameObject[] delivery;
	public ObserverCollider[] allColliders;
	private string leaderboardID = string.Empty;
	public Material matBtnLight;
	public Material matBtnDark;
	private Camera camGUI;
	public TextMesh dispTime;
	public TextMesh dispLevel;
	public GameObject popupLoading;
	public GameObject popupLevelFailed;
	public GameObject popupLevelCleared;
	public GameObject popupMoreGames;
	public GameObject allBtns;
	/// <summary>
	/// Static flags outlive a scene reload, so Awake resets both on every load.
	/// </summary>
	public static bool isPaused = false;
	public static bool isGameStopped = false;
	public AudioSource auCar;
	public AudioSource auButton;
	public AudioClip[] auTruckClip;
	private bool isLoading = false;
	/// <summary>
	/// Two-digit minutes and seconds, e.g. 65 seconds shows as "01:05".
	/// </summary>
	private const string strTIME = "{0:D2}:{1:D2}";
	public System.TimeSpan tsTotalTime;
	private double totalTime;
	public Material[] matSkyBox;
	private int reportScore;
	private controls objControls;
	private Car objCar;
	public string[] moregameslink;

	// Use this for initialization
	void Awake () {
		if(menu.isFromMenu) {
			Object.Destroy(GameObject.Find("sndStartAnimation").gameObject);
			// Clearing the flag means a later reload of this scene, such as a restart, does not
			// look for that object again.
			menu.isFromMenu = false;
		}		
				
		isPaused = false;
		isGameStopped = false;
		isLoading = false;
		// cars and delivery are indexed by the same car selection, so both arrays need matching
		// order and enough entries.
		cars[carselection.selectedCar].SetActive(true);
		delivery[carselection.selectedCar].SetActive(true);
		levels[levelselection.selectedLevel].SetActive(true);
		for (int i = 0; i < 4; i++)
		{			
			// The level was activated just above, and Find only returns active objects, so this
			// order is required. Find returns null for a missing path, and SetActive would then
			// throw.
			GameObject.Find("LevelsNew/level" + levelselection.selectedLevel + "/mode" + i).SetActive(false);
		}
		SmoothFollow.target = cars[carselection.selectedCar].transform;
		// Both popups leave timeScale at 0, and that value persists across scene loads, so it is
		// restored here.
		Time.timeScale = 1f;
		objControls=GameObject.Find("controlsUI").GetComponent<controls>();
	}
	void Start () {
		RenderSettings.skybox=matSkyBox[Random.Range(0,matSkyBox.Length)];
		auCar = GameObject.Find("sndCar").GetComponent<AudioSource>();
		auButton = GameObject.Find("sndButtonClick").GetComponent<AudioSource>();
		auCar.clip = auTruckClip[carselection.selectedCar];
		foreach(ObserverCollider objCollider in allColliders)
		{
			objCollider.TouchDown += new ObserverColliderTouchEventHandler(processButtonsDown);
			objCollider.TouchUp += new ObserverColliderTouchEventHandler(processButtonsUp);
		}
		objCar = cars[carselection.selectedCar].GetComponent<Car>();
		camGUI = GameObject.Find("camGUI").GetComponent<Camera>();
		dispLevel.text =  "" + (levelselection.selectedLevel+1);
	}
	
	// Update is called once per frame
	void Update () {
		// Returning early freezes the time display and engine pitch while a popup is up or the
		// game is paused.
		if(isGameStopped || isPaused)
			return;
			if(!auCar.isPlaying && (PlayerPrefs.GetInt("GameSound") == 1))
			{
				auCar.Play();
			}
		tsTotalTime = System.TimeSpan.FromMilliseconds(stopWatch.Elapsed.TotalMilliseconds - totalTime);
		
		// Minutes and Seconds are components, not totals, so 3725 seconds shows as "02:05".
		dispTime.text = string.Format(strTIME, tsTotalTime.Minutes, tsTotalTime.Seconds);
		if(objControls.isAccelerate)
		     {
				if(!stopWatch.IsRunning)
					stopWatch.Start();
				// Pitch rises 0.015 per frame up to about 1.4, so going from 0.9 takes roughly 34
				// frames, faster at higher frame rates.
				if(auCar.pitch < 1.4f)
					auCar.pitch += 0.015f;
			} else if(!objControls.isAccelerate || objControls.isBrake) {
				// Without acceleration, pitch falls by the same step to a floor of about 0.9.
				if(auCar.pitch > 0.9f)
					auCar.pitch -= 0.015f;
			}
	}
	public void processButtonsDown(ObserverTouch source)
	{
		string strTag = source.TouchCollider.tag;
		if(strTag == "tagmoregames")
		{
			 // The collider's name must parse as an index into moregameslink, or int.Parse throws.
			 int i = int.Parse(source.TouchCollider.name);
			 Application.OpenURL(moregameslink[i]);
		}
		if(isPaused || isLoading)
			return;		
	}
	public void processButtonsUp(ObserverTouch source)
	{
		string btnName = source.TouchCollider.name;
		// isLoading blocks further button presses once a scene load has begun.
		if(isLoading || isPaused)
			return;

		if(btnName == "btnLCDone") {
				auButton.Play();
				// Advances to the next level and wraps to 0 after the last: with 10 levels, level
				// 9 goes back to 0.
				if(levelselection.selectedLevel < CommonFunctions.totalLevels-1) 
				{ 
					levelselection.selectedLevel = levelselection.selectedLevel+1;
				} else if(levelselection.selectedLevel == CommonFunctions.totalLevels-1)
				{
					levelselection.selectedLevel = 0;
				}
				popupLevelCleared.SetActive(false);
				popupLoading.SetActive(true);
				isLoading = true;
				Application.LoadLevel("gameplay");
		} else if(btnName == "btnLCRestart") {
			auButton.Play();
			popupLevelCleared.SetActive(false);
			popupLoading.SetActive(true);
			isLoading = true;
			Application.LoadLevel("gameplay");
		} else if(btnName == "btnLCHome") {
			auButton.Play();
			popupLevelCleared.SetActive(false);
			popupLoading.SetActive(true);
			isLoading = true;
			Application.LoadLevel("menu");
		}
		else if(btnName == "btnLFHome") {
			auButton.Play();
			popupLevelFailed.SetActive(false);
			popupLoading.SetActive(true);
			isLoading = true;
			Application.LoadLevel("menu");
		} else if(btnName == "btnLFReset") {
			auButton.Play();
			popupLevelFailed.SetActive(false);
			popupLoading.SetActive(true);
			isLoading = true;
			Application.LoadLevel("gameplay");
		} else if(btnName == "btnLFLevels") {
			auButton.Play();
			popupLevelFailed.SetActive(false);
			popupLoading.SetActive(true);
			isLoading = true;
			Application.LoadLevel("levelselection");
		}
	}

	void doAnim(GameObject obj) {
		obj.SetActive(false);
	}
	
	public void showLevelFailed() 
	{
		CommonFunctions.showTurnAdsWithDelay();
		isGameStopped = true;
		stopWatch.Stop();
		auCar.Stop();
		allBtns.SetActive(false);
		popupLevelFailed.SetActive(true);
	// ignoretimescale lets the popup animate even though timeScale is set to 0 right after.
	iTween.ScaleTo(popupLevelFailed, iTween.Hash("y", 1, "time", 0.2f, "easetype", iTween.EaseType.linear, "ignoretimescale", true));
		Time.timeScale = 0; 
	}
	public void showLevelCleared()
	{
		CommonFunctions.showTurnAds();
		isGameStopped = true;
		stopWatch.Stop();
		auCar.Stop();
		allBtns.SetActive(false);
	int bestTimeInSec;
	int maxScore;
	// Best time is in seconds, and both values are stored as strings, so a missing or non-numeric
	// entry makes int.Parse throw.
	bestTimeInSec = int.Parse(CommonFunctions.getGameDictionaryData("level" + levelselection.selectedLevel + "time"));
	maxScore = int.Parse(CommonFunctions.getGameDictionaryData("level" + levelselection.selectedLevel + "score"));
	// Car 0 earns no bonus; cars 1 to 3 add 500, 800 or 1100.
	if(carselection.selectedCar == 1)
			{
				maxScore += 500;
			} else if(carselection.selectedCar == 2) {
				maxScore += 800;
			} else if(carselection.selectedCar == 3) {
				maxScore += 1100;
			}
	int gScore; 
	// Example with best time 100 and max score 1000: up to 100 s gives 1000, up to 105 gives 850,
	// up to 110 gives 750, up to 115 gives 650, and slower gives 250. The margins are truncated,
	// so a best time of 30 gives a first margin of 1, not 1.5.
	if((int)tsTotalTime.TotalSeconds <= bestTimeInSec)
		{   
			//3 stars
			gScore = maxScore;
		} else if((int)tsTotalTime.TotalSeconds <= (bestTimeInSec + (int)(bestTimeInSec * 0.05f)))
		{
			//2 stars
			gScore = (int)(maxScore * 0.85f);
			
		} else if((int)tsTotalTime.TotalSeconds <= (bestTimeInSec + (int)(bestTimeInSec * 0.1f)))
		{
			gScore = (int)(maxScore * 0.75f);
			
		} else if((int)tsTotalTime.TotalSeconds <= (bestTimeInSec + (int)(bestTimeInSec * 0.15f)))
		{
			gScore = (int)(maxScore * 0.65f);
			
		} else {
			gScore = (int)(maxScore * 0.25f);
			
		}
		PlayerPrefs.SetInt("totalscore", (PlayerPrefs.GetInt("totalscore")+gScore));
		
		
					// The total stored after adding this run is the value shown and reported.
					reportScore = PlayerPrefs.GetInt("totalscore");
		
			leaderboardID = CommonFunctions.gpRatingId;

			
			// The total is submitted on Android only, through both Social and GooglePlayManager.
			if(Application.platform == RuntimePlatform.Android)
			{
				Social.ReportScore(reportScore, leaderboardID, (bool success) => {
				// handle success or failure
				print(success ? "Reported score successfully" : "Failed to report score");
				
				});
				GooglePlayManager.Instance.SubmitScoreById(leaderboardID, reportScore);
			}
			
		// The last level unlocks nothing. Otherwise this car's entry for the current level moves
		// from "1" to "2", and its entry for the next level from "0" to "1".
		if(	levelselection.selectedLevel < (CommonFunctions.totalLevels-1)) 
		{ 
			if(CommonFunctions.getGameDictionaryData("level" + levelselection.selectedLevel + 
				"player" + carselection.selectedCar + "locked") == "1")
			{
				CommonFunctions.changeGameDictionary("level" + levelselection.selectedLevel + "player" + 
					carselection.selectedCar + "locked", "2");
			}
			if(CommonFunctions.getGameDictionaryData("level" + (levelselection.selectedLevel+1) + "player" + 
				carselection.selectedCar + "locked") == "0")
			{
				CommonFunctions.changeGameDictionary("level" + 
					(levelselection.selectedLevel+1) + "player" + carselection.selectedCar + "locked", "1");
			}
		}
		popupLevelCleared.SetActive(true);
		iTween.ScaleTo(popupLevelCleared, iTween.Hash("y", 1, "time", 0.2f, 
							"easetype", iTween.EaseType.linear, "ignoretimescale", true));					
	// Reuses the on-screen clock text so the popup shows the same mm:ss value.
	GameObject.Find("popuplevelcleared/lblTime").GetComponent<TextMesh>().text = "Time - " + dispTime.text;
	GameObject.Find("popuplevelcleared/lblScore").GetComponent<TextMesh>().text = "Level Ratings\n" + gScore;
	GameObject.Find("popuplevelcleared/lblTotalScore").GetComponent<TextMesh>().text = "Total Ratings\n" + reportScore;
	Time.timeScale = 0;
	}

/// <summary>
/// Stops only the engine source; auButton is left untouched.
/// </summary>
public void AllSoundOFF()
{
	auCar.Stop();
}
public void AllSoundOn()
{
	auCar.Play();
	}
}
