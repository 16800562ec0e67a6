using UnityEngine;
using System.Collections.Generic;
using System.Threading.Tasks;

public static class CommonFunctions {
	public static int totalPlayerTrucks = 4; // one store product per truck //
	public static int totalLevels = 10;
	public static string gpRatingId = "leaderboard_total_ratings";

	// first-run values: each level's best time in whole seconds and its top rating //
	static int[] levelTime = { 60, 75, 90, 100, 110, 120, 130, 140, 150, 165 };
	static int[] levelScore = { 1000, 1100, 1200, 1300, 1400, 1500, 1600, 1700, 1800, 2000 };
	static Dictionary<string, string> firstRunData;

	// saved value of key, else its first-run value. lock: 0 = locked, 1 = open, 2 = cleared //
	public static string getGameDictionaryData(string key) {
		if(PlayerPrefs.HasKey(key))
			return PlayerPrefs.GetString(key);
		if(firstRunData == null) {
			firstRunData = new Dictionary<string, string>();
			for(int i = 0; i < totalLevels; i++) {
				firstRunData["level" + i + "time"] = "" + levelTime[i];
				firstRunData["level" + i + "score"] = "" + levelScore[i];
				for(int t = 0; t < totalPlayerTrucks; t++)
					firstRunData["level" + i + "player" + t + "locked"] = (i == 0) ? "1" : "0";
			}
		}
		return firstRunData[key];
	}

	public static void changeGameDictionary(string key, string value) {
		PlayerPrefs.SetString(key, value);
	}

	public static bool CheckForInternetConnection() {
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public static void showTurnAds() {
		InterstitialAds.Show();
	}

	// counted in real time: the caller freezes Time.timeScale right after //
	public static void showTurnAdsWithDelay() {
		Task.Run(async () => { await Task.Delay(500); showTurnAds(); });
	}
}
