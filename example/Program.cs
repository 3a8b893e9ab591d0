// The start: plays Unity's part for the game's scripts. It builds the scene list, runs the frames,
// takes typed taps and keys from standard input, one command a line, and prints what each frame drew.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public static class Program {
	/// <summary>
	/// Each frame advances game time by 0.02 s, so one second is 50 frames; "wait 1" runs
	/// Math.Round(1 / 0.02) = 50 of them.
	/// </summary>
	const float Step = 0.02f;

	/// <summary>Optional arguments: the screen's width and height.</summary>
	public static void Main(string[] args) {
		// The invariant culture makes float.Parse and the "0.##" formats use a dot, so "click 12.5
		// 40" reads the same on any machine.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		if (args.Length == 2) {
			Screen.width = int.Parse(args[0]);
			Screen.height = int.Parse(args[1]);
		}
		// Setting place reads any saved values from that file in the working directory, so it has
		// to come before the first frame runs the scripts' Start.
		PlayerPrefs.place = "playerprefs.txt";
		Scenes.Build();
		Engine.Load(0);
		Engine.Frame(Step);
		PrintScreen();
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null)
			Command(line);
	}

	static void Command(string line) {
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		GameObject target = words.Length > 1 ? GameObject.Find(words[1]) : null;
		try {
			// The tap is in screen pixels and lasts one frame: the first button drawn in that
			// frame whose rect holds the point returns true, then Frame clears it.
			if (words.Length == 3 && words[0] == "click") {
				Engine.Tap(float.Parse(words[1]), float.Parse(words[2]));
				Engine.Frame(Step);
				PrintScreen();
			} else if (words.Length == 2 && words[0] == "key" && words[1] == "escape") {
				// Frame records whether Escape was held, so two "key escape" lines in a row read
				// as one press and then a held key; a "wait" of at least one frame between them
				// makes the second a new press.
				Engine.HoldEscape();
				Engine.Frame(Step);
				PrintScreen();
			} else if (words.Length == 2 && words[0] == "wait") {
				// Seconds round to whole frames and the loop stops once the game quits; "wait 0"
				// runs no frame but still prints.
				for (int frame = (int)Math.Round(float.Parse(words[1]) / Step); frame > 0 && !Engine.quit; frame--)
					Engine.Frame(Step);
				PrintScreen();
			} else if (words.Length == 5 && words[0] == "place" && target != null && target.GetComponent<Rigidbody>() != null) {
				target.transform.position = new Vector3(float.Parse(words[2]), 0f, float.Parse(words[3]));
				target.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, float.Parse(words[4]));
			} else if (words.Length == 2 && words[0] == "show" && target != null) {
				AudioSource audio = target.GetComponent<AudioSource>();
				Console.WriteLine(target.name + " position " + Angles(target.transform.position) + " rotation " + Angles(target.transform.rotation.eulerAngles)
					+ " local rotation " + Angles(target.transform.localRotation.eulerAngles) + (audio == null ? "" : " volume " + audio.volume));
			} else {
				Console.WriteLine("cannot read: " + line);
			}
		} catch (FormatException) {
			Console.WriteLine("cannot read: " + line);
		}
	}

	static string Angles(Vector3 v) {
		return v.x.ToString("0.##") + "," + v.y.ToString("0.##") + "," + v.z.ToString("0.##");
	}

	static void PrintScreen() {
		Console.WriteLine("[" + Application.loadedLevelName + "]");
		foreach (Drawn drawn in Engine.drawn)
			Console.WriteLine("  " + drawn);
	}
}

/// <summary>
/// The scenes, the host's data built in code: 0 Menu, 1 Levels, 2 to 41 Level1 to Level40. Each
/// public Texture2D and Font field gets a blank placeholder named after the field.
/// </summary>
public static class Scenes {
	/// <summary>
	/// Level n sits at index n + 1, and all forty level scenes share BuildLevel. Clear lets Build
	/// run again, as each test does, without doubling the list.
	/// </summary>
	public static void Build() {
		Engine.scenes.Clear();
		Engine.scenes.Add(new KeyValuePair<string, Action>("Menu", BuildMenu));
		Engine.scenes.Add(new KeyValuePair<string, Action>("Levels", BuildLevels));
		for (int level = 1; level <= 40; level++)
			Engine.scenes.Add(new KeyValuePair<string, Action>("Level" + level, BuildLevel));
	}

	static void BuildMenu() {
		GameObject title = new GameObject("Menu");
		Menu menu = Add<Menu>(title);
		title.AddComponent<AudioSource>();
		menu.startWidth = 200f;
		menu.startHeight = 100f;
		menu.rateWidth = menu.soundWidth = 150f;
		menu.rateHeight = menu.soundHeight = 80f;
		menu.gnWidth = 500f;
		menu.gnHeight = 150f;

		GameObject car = new GameObject("MenuCar");
		Add<MenuCarSteerAngle>(car);
		car.AddComponent<TitleCarAnimation>();
		foreach (string wheel in new[] { "wheel_front_left", "wheel_front_right", "wheel_back_left", "wheel_back_right" })
			new GameObject(wheel);
		foreach (string collider in new[] { "fl_col", "fr_col", "bl_col", "br_col" })
			new GameObject(collider).AddComponent<WheelCollider>();
	}

	static void BuildLevels() {
		GameObject grid = new GameObject("Levels");
		Add<Levels>(grid);
		Add<TeldavioMivirenAds>(grid);
	}

	static void BuildLevel() {
		GameObject car = new GameObject("Car");
		car.AddComponent<Rigidbody>();
		car.AddComponent<AudioSource>();
		new GameObject("Park").transform.position = new Vector3(4f, 0f, 12f);
		new GameObject("CrashSound").AddComponent<AudioSource>();
		Add<GameControl>(new GameObject("GameControl"));
	}

	/// <summary>
	/// Script components go through Add so that each public Texture2D or Font field, inherited ones
	/// included, is filled; drawn lines then show the field's name, as in [textureHome].
	/// </summary>
	static T Add<T>(GameObject owner) where T : Component, new() {
		T component = owner.AddComponent<T>();
		foreach (FieldInfo field in typeof(T).GetFields())
			if (field.FieldType == typeof(Texture2D) || field.FieldType == typeof(Font)) {
				UnityEngine.Object art = (UnityEngine.Object)Activator.CreateInstance(field.FieldType);
				art.name = field.Name;
				field.SetValue(component, art);
			}
		return component;
	}
}

/// <summary>The title car's animation: swings MenuCar's heading between 150 and 210 degrees at 20 degrees a second.</summary>
public class TitleCarAnimation : MonoBehaviour {
	float heading = 180f, turn = 20f;

	void Update() {
		// At 0.02 s a frame the heading moves 0.4 degrees, so from 180 it reaches 210 after about
		// 75 frames, then takes about 150 frames back down to 150.
		heading += turn * Time.deltaTime;
		if (heading >= 210f)
			turn = -20f;
		else if (heading <= 150f)
			turn = 20f;
		transform.rotation = Quaternion.Euler(0f, heading, 0f);
	}
}
