/*
 * Runs the main menu. Start writes the per-level time limits and lays out the title, start, rate
 * and sound buttons from the 800x480 reference size, which is shared through scrWidth and
 * scrHeight. Update applies the static sound setting, which GameControl also reads, and OnGUI
 * toggles it, opens a store page or starts the level list.
 */
using UnityEngine;

public class Menu: MonoBehaviour {
	public float startWidth, startHeight;
	private Rect startPosition;

	public float rateWidth, rateHeight;
	private Rect ratePosition;

	public float soundWidth, soundHeight;
	private Rect soundPosition;

	public float gnWidth, gnHeight;
	private Rect gnPosition;

	public GUIStyle gsButtonStart, gsButtonL, gsButtonR, gsGameName;
	/// <summary>
	/// Reads soundState when the menu component is created, so the label matches a setting kept
	/// from an earlier visit.
	/// </summary>
	private string soundButtonName = soundState ? "Sound:On" : "Sound:Off";

	public static bool soundState = true;
	
	public static float scrWidth = 800f, scrHeight = 480f;

	void Start () {
		// Seconds allowed per level, read by GameControl under the level number. They are
		// rewritten on every menu start, and "22" ends at 80 because the second write replaces the
		// first.
		PlayerPrefs.SetInt("1", 40);
		PlayerPrefs.SetInt("2", 40);
		PlayerPrefs.SetInt("3", 50);
		PlayerPrefs.SetInt("4", 80);
		PlayerPrefs.SetInt("5", 75);
		PlayerPrefs.SetInt("6", 80);
		PlayerPrefs.SetInt("7", 70);
		PlayerPrefs.SetInt("8", 60);
		PlayerPrefs.SetInt("9", 90);
		PlayerPrefs.SetInt("10", 60);
		PlayerPrefs.SetInt("11", 95);
		PlayerPrefs.SetInt("12", 90);
		PlayerPrefs.SetInt("13", 100);
		PlayerPrefs.SetInt("14", 100);
		PlayerPrefs.SetInt("15", 95);
		PlayerPrefs.SetInt("16", 90);
		PlayerPrefs.SetInt("17", 90);
		PlayerPrefs.SetInt("18", 85);
		PlayerPrefs.SetInt("19", 80);
		PlayerPrefs.SetInt("20", 80);
		PlayerPrefs.SetInt("21", 80);
		PlayerPrefs.SetInt("22", 90);
		PlayerPrefs.SetInt("22", 80);
		PlayerPrefs.SetInt("23", 90);
		PlayerPrefs.SetInt("24", 100);
		PlayerPrefs.SetInt("25", 80);

		startWidth *= Screen.width / scrWidth;
		startHeight *= Screen.height / scrHeight;
		// Start is centered at the bottom with its lower 10 pixels past the screen edge; rate and
		// sound sit on either side, startWidth / 3.1 from the center.
		startPosition = new Rect(Screen.width / 2 - startWidth / 2, 
		                               Screen.height   - startHeight + 10f, startWidth, startHeight);
		rateWidth *= Screen.width / scrWidth;
		rateHeight *= Screen.height / scrHeight;
		ratePosition = new Rect(Screen.width / 2 + startWidth / 3.1f, 
		                             Screen.height - rateHeight + 10f, rateWidth, rateHeight);
		soundWidth *= Screen.width / scrWidth;
		soundHeight *= Screen.height / scrHeight;
		soundPosition = new Rect(Screen.width / 2 - startWidth / 3.1f - soundWidth, 
		                               Screen.height - soundHeight + 10f, soundWidth, soundHeight);
		gnWidth *= Screen.width / scrWidth;
		gnHeight *= Screen.height / scrHeight;
		gnPosition = new Rect(Screen.width / 2 - gnWidth / 2,-15f, gnWidth, gnHeight);
	}
	
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit ();
		}
		if (soundState) {
			// Volume is reapplied every frame, so a toggle takes effect at once.
			transform.audio.volume = 1f;
		} else {
			transform.audio.volume = 0f;
		}
	}

	void OnGUI () {
		if (GUI.Button (gnPosition, "CAR PARK JUNİOR",gsGameName)) {}

		if (GUI.Button (ratePosition, "Rate", gsButtonR)) {
			Application.OpenURL("market://details?id=com.example.carjunior");
		}

		if (GUI.Button (soundPosition, soundButtonName, gsButtonL)) {
			if(soundState)
				soundState = false;
			else
				soundState = true;

			if(soundState) {
				soundButtonName = "Sound:On";
			} else {
				soundButtonName = "Sound:Off";
			}
		}

		if (GUI.Button (startPosition, "Start", gsButtonStart)) {
			Application.LoadLevel(1);
		}
	}
}
