/*
 * Draws the level select screen: a grid of 40 buttons, ten per row, whose style shows each level's
 * PlayerPrefs state, plus a home button. Picking an unlocked level sets GameControl.currentLevel
 * and loads its scene. Start unlocks level 1 when it is still locked, so a fresh install has a
 * level to play.
 */
using UnityEngine;

public class Levels: MonoBehaviour {
	public float backgroundWidth = 800f, backgroundHeight = 480f;
	public float width = 70f, height = 70f;
	private Rect[] position = new Rect[40];
	private Rect backgroundPosition;
	public Texture2D backgroundTexture;
	public Texture2D texture1Star, texture2Star, texture3Star;
	public Texture2D textureLocked, textureOpen, textureHome;
	public Font fontPricedown;
	public GUIStyle gs1Star, gs2Star, gs3Star, gsLocked, gsOpen;
	public GUIStyle gsHome;

	private Rect homePosition;

	void Start () {
		gs1Star.normal.background = texture1Star;
		gs1Star.font = fontPricedown;
		gs1Star.fontSize = 25;
		gs1Star.normal.textColor = Color.white;
		gs1Star.alignment = TextAnchor.MiddleCenter;

		gs2Star.normal.background = texture2Star;
		gs2Star.font = fontPricedown;
		gs2Star.fontSize = 25;
		gs2Star.normal.textColor = Color.white;
		gs2Star.alignment = TextAnchor.MiddleCenter;

		gs3Star.normal.background = texture3Star;
		gs3Star.font = fontPricedown;
		gs3Star.fontSize = 25;
		gs3Star.normal.textColor = Color.white;
		gs3Star.alignment = TextAnchor.MiddleCenter;

		gsLocked.normal.background = textureLocked;
		gsOpen.normal.background = textureOpen;
		gsOpen.font = fontPricedown;
		gsOpen.fontSize = 25;
		gsOpen.normal.textColor = Color.white;
		gsOpen.alignment = TextAnchor.MiddleCenter;

		gsHome.normal.background = textureHome;
		
		backgroundWidth *= Screen.width / Menu.scrWidth;
		backgroundHeight *= Screen.height / Menu.scrHeight;
		width *= Screen.width / Menu.scrWidth; 
		height *= Screen.height / Menu.scrHeight;

		// Key "<n>d" holds 0 or nothing for a locked level, 1 to 3 for stars, and 4 for unlocked
		// without stars, the same values GameControl writes.
		if(PlayerPrefs.GetInt("1d", 0) == 0){
			PlayerPrefs.SetInt("1d", 4);
		}

		homePosition = new Rect(width/2, 25f, width, height);
		// rowNumber becomes 1 at i = 0, so the grid starts one row down and leaves row 0 for the
		// home button. At the 800x480 reference, level 14 (i = 13) lands at x = 3 * 72 + 35 = 251
		// and y = 72 * 2 + 25 = 169.
		int rowNumber = 0;
		for (int i=0; i<40; i++) {
			if(i%10 == 0){
				rowNumber += 1;
			}
			position[i] = new Rect((i % 10) * (width + 2f) + width / 2, (height + 2f) * rowNumber + 25f, width, height);
			backgroundPosition = new Rect(0f, 0f , backgroundWidth, backgroundHeight);
		}
	}
	
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.LoadLevel (0);
		}
	}
	
	void OnGUI () {
		GUI.DrawTexture(backgroundPosition, backgroundTexture);

		if (GUI.Button (homePosition, "", gsHome)) {
			Application.LoadLevel(0);
		}

		for (int i=0; i<40; i++) {
			// At most one of these five checks matches a cell. A stored value outside 0-4 draws
			// nothing, and a locked button does nothing when pressed.
			if(PlayerPrefs.GetInt((i+1) + "d", 0) == 0){
				if (GUI.Button (position[i], "", gsLocked)) {
					
				}
			}
			
			if(PlayerPrefs.GetInt((i+1) + "d", 0) == 1) {
				if (GUI.Button (position[i], (i + 1) + "", gs1Star)) {
					GameControl.currentLevel = i + 1;
					// Scene i + 2 is level i + 1, because scenes 0 and 1 are the menu and this
					// list.
					Application.LoadLevel (i + 2);
				}
			}
			
			if(PlayerPrefs.GetInt((i+1) + "d", 0) == 2) {
				if (GUI.Button (position[i], (i + 1) + "", gs2Star)) {
					GameControl.currentLevel = i + 1;
					Application.LoadLevel (i + 2);
				}
			}
			
			if(PlayerPrefs.GetInt((i+1) + "d", 0) == 3) { 
				if (GUI.Button (position[i], (i + 1) + "", gs3Star)) {
					GameControl.currentLevel = i + 1;
					Application.LoadLevel (i + 2);
				}
			}
			
			if(PlayerPrefs.GetInt((i+1) + "d", 0) == 4) {
				if (GUI.Button (position[i], (i + 1) + "", gsOpen)) {
					GameControl.currentLevel = i + 1;
					Application.LoadLevel (i + 2);
				}
			}
		}
	}
}
