/*
 * Draws a row of six image buttons, each of which opens an external page when pressed. Start
 * scales their size from the 800x480 reference and places them with the same spacing as the grid
 * in Levels, at row 5, which lies under its four rows of level buttons.
 */
using UnityEngine;

public class TeldavioMivirenAds : MonoBehaviour {

	float adWidth = 70f, adHeight = 70f;
	public string ad1Str, ad2Str, ad3Str, ad4Str, ad5Str, ad6Str;
	Rect ad1Pos, ad2Pos, ad3Pos, ad4Pos, ad5Pos, ad6Pos;
	public GUIStyle gs1, gs2, gs3, gs4, gs5, gs6;
	public Texture2D ad1Texture, ad2Texture, ad3Texture, ad4Texture, ad5Texture, ad6Texture;

	void Start () {
		adWidth *= Screen.width / Menu.scrWidth; 
		adHeight *= Screen.height / Menu.scrHeight;

		// Column k starts at adWidth / 2 + k * (adWidth + 2). At the 70 reference size the six
		// buttons start at x = 35, 107, 179, 251, 323 and 395, all at y = 72 * 5 + 25 = 385.
		ad1Pos = new Rect(adWidth / 2, (adHeight + 2f) * 5 + 25f, adWidth, adHeight);
		ad2Pos = new Rect(adWidth / 2 + adWidth + 2f, (adHeight + 2f) * 5 + 25f, adWidth, adHeight);
		ad3Pos = new Rect(adWidth / 2 +  2f * adWidth + 4f, (adHeight + 2f) * 5 + 25f, adWidth, adHeight);
		ad4Pos = new Rect(adWidth / 2 + 3f * adWidth + 6f, (adHeight + 2f) * 5 + 25f, adWidth, adHeight);
		ad5Pos = new Rect(adWidth / 2 + 4f * adWidth + 8f, (adHeight + 2f) * 5 + 25f, adWidth, adHeight);
		ad6Pos = new Rect(adWidth / 2 + 5f * adWidth + 10f, (adHeight + 2f) * 5 + 25f, adWidth, adHeight);

		gs1.normal.background = ad1Texture;
		gs2.normal.background = ad2Texture;
		gs3.normal.background = ad3Texture;
		gs4.normal.background = ad4Texture;
		gs5.normal.background = ad5Texture;
		gs6.normal.background = ad6Texture;
	}

	void Update () {}

	void OnGUI () { 
		if (GUI.Button (ad1Pos, "", gs1)) {
			Application.OpenURL("market://details?id=com.example.cargameame");
		}
		// The second, fourth and fifth buttons open the same page.
		if (GUI.Button (ad2Pos, "", gs2)) {
			Application.OpenURL("market://details?id=com.example.carparkingnaturel");
		}
		if (GUI.Button (ad3Pos, "", gs3)) {
			Application.OpenURL("market://details?id=com.example.cargamepark");
		}	
		if (GUI.Button (ad4Pos, "", gs4)) {
			Application.OpenURL("market://details?id=com.example.carparkingnaturel");
		}
		if (GUI.Button (ad5Pos, "", gs5)) {
			Application.OpenURL("market://details?id=com.example.carparkingnaturel");
		}	
		if (GUI.Button (ad6Pos, "", gs6)) {
			Application.OpenURL("https://www.facebook.com/pages/ExampleStudio/100000000000000");
		}
	}

	
}
