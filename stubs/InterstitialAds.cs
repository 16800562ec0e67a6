// Stand-in for the interstitial ad network: shows no ad; it counts and prints each interstitial asked for.
using System.Threading;
using UnityEngine;

public static class InterstitialAds {
	static int shown;
	public static int Shown => shown;

	public static void Show() {
		Debug.Log("Interstitial ad " + Interlocked.Increment(ref shown));
	}
}
