/*
 * Runs one timed parking round. Start reads the level's time limit from PlayerPrefs, scales the
 * HUD and end-of-round buttons from the 800x480 reference size, and resets the shared static
 * flags. Each frame, Update counts the remaining seconds down and calls FinishControl, which ends
 * the round as a win when the car rests on the park spot; running out of time ends it as a loss.
 * Once EndGameState is set, OnGUI draws the result panel with stars or a retry label, offers menu,
 * level list, restart and next, and writes the star result and the next level's unlock into
 * PlayerPrefs.
 */
using UnityEngine;

public class GameControl : MonoBehaviour {
	/// <summary>
	/// Holds a level number, not a scene index: level n is scene n + 1, because scene 0 is the main
	/// menu and scene 1 the level list. Levels sets it before loading a level.
	/// </summary>
	public static int currentLevel = 2;

	private Transform car, park;
	private float startTime;
	private int rTime, topTime;
	private float timer;

	private Rect timePosition;

	public float proxDegree = 0.8f;

	public float timeWidth = 70f, timeHeight = 70f, homeWidth = 80f, homeHeight = 80f, restartWidth = 80f, restartHeight = 80f;
	public float nextWidth = 80f, nextHeight = 80f, levelsWidth = 80f, levelsHeight = 80f;
	public Texture2D textureTime, textureStar1, textureStar2, textureStar3, textureHome, textureLevels, textureNext, textureRestart;
	public Font fontPricedown;
	public GUIStyle gsTime, gsHome, gsRestart, gsNext, gsLevels;
	public GUIStyle gsStar1, gsStar2, gsStar3, gsTry;
	private float egBackgroundWidth = 360f, egBackgroundHeight = 230f;
	public float starWidth = 129f, starHeight = 40f;
	public Texture2D egBackgroundTexture;

	private Rect homePosition, restartPosition, nextPosition, levelsPosition, egBackgroundPosition, starPosition;
	/// <summary>
	/// EndGameState and IsComplete are static and keep their values across scene loads, which is
	/// why Start clears them.
	/// </summary>
	public static bool EndGameState;
	public static bool IsComplete;
	private bool ProgressSaved;
	public static bool ReklamLoad;

	/// <summary>
	/// reklamCountNew is static, so it counts finished rounds across scene reloads; reklamContEs
	/// belongs to the scene and lets each round count only once.
	/// </summary>
	static private int reklamCount, reklamCountNew;
	private bool reklamContEs;
	static private bool bannerLoadCont = false;

	void GuiStyleConfig() {
		gsTime.normal.background = textureTime;
		gsTime.fontSize = 45;
		gsTime.font = fontPricedown;
		gsTime.alignment = TextAnchor.MiddleCenter;
		gsTime.normal.textColor = Color.white;
		gsHome.normal.background = textureHome;
		gsRestart.normal.background = textureRestart;
		gsLevels.normal.background = textureLevels;
		gsNext.normal.background = textureNext;
		gsStar1.normal.background = textureStar1;
		gsStar2.normal.background = textureStar2;
		gsStar3.normal.background = textureStar3;

		gsTry.font = fontPricedown;
		gsTry.alignment = TextAnchor.MiddleCenter;
		gsTry.normal.textColor = Color.white;
		gsTry.fontSize = 60;
	}

	void Start () {
		reklamContEs = false;
		car = GameObject.Find("Car").transform;
		park = GameObject.Find("Park").transform;
		GuiStyleConfig();
		// Errors from loading the ad are swallowed, so the rest of Start still runs if the ad call
		// throws.
		try {
			StartApp.StartAppWrapper.loadAd();
			if (!bannerLoadCont) {
				bannerLoadCont = true;
			}
		} catch {
		}

		if (Menu.soundState) {
			GameObject.Find ("Car").transform.audio.volume = 1;
			GameObject.Find("CrashSound").transform.audio.volume = 1;
		} else {
			GameObject.Find ("Car").transform.audio.volume = 0;
			GameObject.Find("CrashSound").transform.audio.volume = 0;
		}
	
		EndGameState = false;
		IsComplete = false;

		startTime = Time.time;
	
		// Time limit in seconds, keyed by the level number as written by Menu.Start; a level
		// without a key gets 50.
		topTime = PlayerPrefs.GetInt(currentLevel.ToString(), 50);

		// Sizes are scaled in place from the 800x480 reference; on a 1600x960 screen a width of 70
		// becomes 140.
		timeWidth = timeWidth * Screen.width / Menu.scrWidth; 
		timeHeight = timeHeight * Screen.height / Menu.scrHeight;
		timePosition = new Rect(Screen.width - timeWidth - 10f, 10f, timeWidth, timeHeight);

		homeWidth = homeWidth * Screen.width / Menu.scrWidth; 
		homeHeight = homeHeight * Screen.height / Menu.scrHeight;
		nextWidth = nextWidth * Screen.width / Menu.scrWidth; 
		nextHeight = nextHeight * Screen.height / Menu.scrHeight;
		restartWidth = restartWidth * Screen.width / Menu.scrWidth; 
		restartHeight = restartHeight * Screen.height / Menu.scrHeight;
		levelsWidth = levelsWidth * Screen.width / Menu.scrWidth; 
		levelsHeight = levelsHeight * Screen.height / Menu.scrHeight;
		egBackgroundWidth = egBackgroundWidth * Screen.width / Menu.scrWidth; 
		egBackgroundHeight = egBackgroundHeight * Screen.height / Menu.scrHeight;
		starWidth = starWidth * Screen.width / Menu.scrWidth; 
		starHeight = starHeight * Screen.height / Menu.scrHeight;

		// The four buttons share one row, centered on their summed widths, in the order home,
		// levels, restart, next, with 3 pixels between neighbours.
		homePosition = new Rect(Screen.width / 2 - (homeWidth + restartWidth + nextWidth + levelsWidth) / 2f, 
		                        Screen.height / 2, 
		                        homeWidth, homeHeight);
		
		levelsPosition = new Rect(Screen.width / 2 - (homeWidth + restartWidth + nextWidth + levelsWidth) / 2f + homeWidth + 3f, 
		                          Screen.height / 2, 
		                          levelsWidth, levelsHeight);

		restartPosition = new Rect(Screen.width / 2 - (homeWidth + restartWidth + nextWidth + levelsWidth) / 2f + homeWidth + levelsWidth + 6f, 
		                           Screen.height / 2, 
		                           restartWidth, restartHeight);

		nextPosition = new Rect(Screen.width / 2 - (homeWidth + restartWidth + nextWidth + levelsWidth) / 2f + homeWidth + restartWidth + levelsWidth + 9f, 
		                        Screen.height / 2, 
		                        nextWidth, nextHeight);

		
		egBackgroundPosition = new Rect(Screen.width / 2 - egBackgroundWidth / 2f + 5f, 
		                                Screen.height / 2 - egBackgroundHeight / 2f, 
		                                egBackgroundWidth, egBackgroundHeight);

		starPosition =  new Rect(Screen.width / 2 - starWidth / 2f, Screen.height / 2 - 1.7f * starHeight, 
		                         starWidth, starHeight);

	}
	
	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			// Escape leaves the round for the level list scene.
			Application.LoadLevel (1);
		}

		timer += Time.deltaTime;

		// After the round ends the countdown freezes, so the stars and saved progress use the time
		// left at the finish.
		if (!EndGameState) {
			// Counts whole seconds left: with topTime 40 and 12.7 s elapsed, rTime is 40 - 12 =
			// 28.
			rTime = topTime - (int)(Time.time - startTime);
		}

		// Time ran out, so the round ends as a loss and the display is clamped to 0.
		if (rTime < 0) {
			EndGameState = true;
			IsComplete = false;
			rTime = 0;
		}

		FinishControl();
	}

	/// <summary>
	/// Parking counts only while the round runs, when the car is within proxDegree on both x and z,
	/// almost stopped, and more than 3 seconds have passed, so a car starting on the spot does not
	/// finish at once and a car that stops there after the time is up does not win.
	/// </summary>
	void FinishControl(){
		float dx, dz;
		// Only horizontal distance is checked and height is ignored; each axis must be within
		// proxDegree on its own, which makes the target zone a square.
		dx = Mathf.Abs (car.position.x - park.position.x);
		dz = Mathf.Abs (car.position.z - park.position.z);

		if (!EndGameState && (dx < proxDegree) && (dz < proxDegree)) {
			// topTime - rTime is the truncated elapsed time, so it must reach 4 before parking
			// counts.
			if(Mathf.Abs(car.rigidbody.velocity.magnitude) < 1 && topTime - rTime > 3) {
				IsComplete = true;
				EndGameState = true;
			}
		}
	}
	
	void OnGUI () {
		if (GUI.Button (timePosition, rTime.ToString (), gsTime)) {
		}
		if (EndGameState) {
			// Counts once per round. Because the check runs before the increment and a reset
			// leaves the counter at 1, the ad shows on the 8th finished round and then on every
			// 7th.
			if(!reklamContEs){
				if(reklamCountNew > 6){
					StartApp.StartAppWrapper.showAd();
					reklamCountNew = 0;
				}
				reklamCountNew ++;
				reklamContEs = true;
			}

			GUI.DrawTexture (egBackgroundPosition, egBackgroundTexture);

			// Star bands use integer division: with topTime 40, rTime 0-12 gives one star, 13-25
			// gives two, and 26 and up gives three.
			if(IsComplete && rTime < topTime/3) {
				if (GUI.Button (starPosition, "", gsStar1)) {}
			} else if(IsComplete && rTime >= topTime/3 && rTime <topTime/3*2) {
				if (GUI.Button (starPosition, "", gsStar2)) {}
			} else if(IsComplete && rTime >= topTime/3*2) {
				if (GUI.Button (starPosition, "", gsStar3)) {}
			} else if(!IsComplete) {
				if (GUI.Button (starPosition, "try again", gsTry)) {}
			}
			
			if (GUI.Button (homePosition, "", gsHome)) {
				Application.LoadLevel(0);
			}
			
			if (GUI.Button (restartPosition, "", gsRestart)) {
				Application.LoadLevel (Application.loadedLevelName);
			}
			
			if (GUI.Button (levelsPosition, "", gsLevels)) {
				Application.LoadLevel (1);
			}

			if(!IsComplete){
				GUI.backgroundColor = Color.gray;
			}

			// Next is drawn even after a loss but acts only on a completed level. After the
			// increment it loads scene currentLevel + 1, which follows the level-to-scene rule.
			if (GUI.Button (nextPosition, "", gsNext) && IsComplete) {
				EndGameState = false;
				IsComplete = false;
				currentLevel++;
				Application.LoadLevel (currentLevel + 1);
			}

			// Progress is saved under "<level>d": 1 to 3 are stars, 4 means unlocked with no
			// stars, 0 or missing means locked. ProgressSaved makes this run once per scene.
			if(IsComplete && !ProgressSaved) {
				// A lower result never replaces a higher one: one star is written unless 2 or 3 is
				// stored, two stars unless 3 is stored, and three stars always.
				if (IsComplete && rTime < topTime/3 && PlayerPrefs.GetInt(currentLevel.ToString() + "d") != 2 && PlayerPrefs.GetInt(currentLevel.ToString() + "d") != 3) {
					PlayerPrefs.SetInt(currentLevel.ToString() + "d", 1);
				} 
				if(IsComplete && rTime >= topTime/3 && rTime <topTime/3*2 && PlayerPrefs.GetInt(currentLevel.ToString() + "d") != 3) {
					PlayerPrefs.SetInt(currentLevel.ToString() + "d", 2);
				}
				
				if(IsComplete && rTime >= topTime/3*2) {
					PlayerPrefs.SetInt(currentLevel.ToString() + "d", 3);
				}

				// The next level is unlocked only while it is still locked, so any stars it
				// already has are kept.
				if(PlayerPrefs.GetInt((currentLevel + 1) + "d", 0) == 0){
					PlayerPrefs.SetInt((currentLevel + 1) + "d", 4);
				}

				ProgressSaved = true;
			}
		}
	}
}
