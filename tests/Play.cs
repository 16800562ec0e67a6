/*
 * Shared helpers through which the tests drive the game: Start runs New, sets the chosen truck and
 * level, then loads a scene and steps one frame; Frames steps the host in Program.Step slices; Tap
 * taps an object found by path and steps one frame. Parallel runs are off because tests share
 * static state, such as the captured console and the selection fields.
 */
using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the game as the start does: its scene builders, frames and touches.</summary>
static class Play {
	/// <summary>
	/// Holds console output since the last New; tests search it for logged lines.
	/// </summary>
	public static StringWriter Log;

	/// <summary>A new run: nothing saved, the store's listing filled, output captured.</summary>
	public static void New() {
		Host.Reset();
		Program.Setup();
		Log = new StringWriter();
		Console.SetOut(Log);
	}

	public static void Load(string scene) {
		Application.LoadLevel(scene);
		Program.Frame();
	}

	public static void Start(string scene, int car = 0, int level = 0) {
		New();
		carselection.selectedCar = car;
		levelselection.selectedLevel = level;
		Load(scene);
	}

	public static void Frames(float seconds) {
		// The 0.001 margin keeps rounding in the running sum from adding an extra step; Frames(0)
		// steps nothing.
		for(float t = 0; t < seconds - 0.001f; t += Program.Step) Host.Frame(Program.Step);
	}

	public static void Tap(string path) {
		Host.Tap(Find(path));
		// One frame is stepped so the tap's effect is in place before the next assert.
		Program.Frame();
	}

	public static GameObject Find(string path) => Host.Find(path);
	public static T Get<T>(string path) where T : Component => Find(path).GetComponent<T>();
	public static string Text(string path) => Get<TextMesh>(path).text;
	public static string Material(string path) => Get<Renderer>(path).material.name;
	public static bool Active(string path) => Find(path).activeSelf;
	public static gameplay Game => Get<gameplay>("scriptObject");
	public static controls Controls => Get<controls>("controlsUI");
}
