// Stand-in for Google Play Games: no sign-in and no network; it keeps the last score submitted to each leaderboard.
using System.Collections.Generic;
using UnityEngine;

public class GooglePlayManager {
	public static GooglePlayManager Instance { get; } = new GooglePlayManager();
	public Dictionary<string, int> Scores = new Dictionary<string, int>();

	public void SubmitScoreById(string leaderboardId, int score) {
		Scores[leaderboardId] = score;
		Debug.Log("Leaderboard " + leaderboardId + ": " + score);
	}
}
