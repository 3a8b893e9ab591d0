/*
 * Runs the example's scenes as xUnit facts through Engine's loop. The constructor captures console
 * output, resets the screen size and quit flag that earlier tests may leave behind, builds the
 * scene list and runs the Menu's first frame; Dispose removes the prefs file. Helpers tap a drawn
 * item's centre by label or texture name, run whole seconds of frames, and set the car at offsets
 * from Park. Each test then checks the drawn list, the loaded scene's name, saved prefs or printed
 * lines.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The scripts keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays the example's scenes through the engine's loop from its own empty prefs file.</summary>
public class GameTests : IDisposable {
	const float Step = 0.02f;
	/// <summary>
	/// Every line printed during the test stays here, so Count also sees earlier lines: after one
	/// Restart, "scene 2 Level1 loaded" counts 2.
	/// </summary>
	readonly StringWriter output = new StringWriter();

	public GameTests() {
		Console.SetOut(output);
		// Screen is reset because LayoutScalesPerAxis changes it and static state outlives a test.
		Screen.width = 800;
		Screen.height = 480;
		Engine.quit = false;
		PlayerPrefs.place = Path.GetTempFileName();
		Scenes.Build();
		Engine.Load(0);
		Engine.Frame(Step);
	}

	public void Dispose() {
		File.Delete(PlayerPrefs.place);
	}

	/// <summary>
	/// 4.1 s rounds to 205 frames; unlike the example's wait, this keeps going after the game
	/// quits.
	/// </summary>
	static void Frames(float seconds) {
		for (int frame = (int)Math.Round(seconds / Step); frame > 0; frame--)
			Engine.Frame(Step);
	}

	/// <summary>
	/// First match in draw order, by button label or texture name; null when nothing matches.
	/// </summary>
	static Drawn Find(string name) {
		return Engine.drawn.FirstOrDefault(d => d.label == name || (d.texture != null && d.texture.name == name));
	}

	/// <summary>
	/// The tap is read in the frame run here; a scene the button asks for loads at that frame's
	/// end, so its Start runs on the next frame.
	/// </summary>
	static void Tap(Drawn drawn) {
		Engine.Tap(drawn.rect.x + drawn.rect.width / 2, drawn.rect.y + drawn.rect.height / 2);
		Engine.Frame(Step);
	}

	static void Tap(string name) {
		Tap(Find(name));
	}

	/// <summary>Taps the level on the grid, unlocking it first if needed, and runs the round's first frame.</summary>
	static void Open(int level) {
		// Key "<level>d": 0 draws the locked tile, 4 the open one and 1 to 3 the star tiles, as
		// GridDrawsEachSavedState checks.
		if (PlayerPrefs.GetInt(level + "d") == 0)
			PlayerPrefs.SetInt(level + "d", 4);
		Engine.Load(1);
		Engine.Frame(Step);
		Tap(level.ToString());
		// This frame runs the new level's Start.
		Engine.Frame(Step);
	}

	static void Place(float dx, float dz, float speed) {
		Vector3 spot = GameObject.Find("Park").transform.position;
		GameObject.Find("Car").transform.position = new Vector3(spot.x + dx, 0f, spot.z + dz);
		GameObject.Find("Car").transform.rigidbody.velocity = new Vector3(0f, 0f, speed);
	}

	/// <summary>Drives elsewhere until that many seconds of the round have passed, then stops on the spot.</summary>
	static void Finish(float elapsed) {
		// The extra 0.06 s adds three frames to the requested time.
		Frames(elapsed + 0.06f);
		Place(0f, 0f, 0f);
		Engine.Frame(Step);
	}

	string[] Lines() {
		return output.ToString().Split('\n').Select(l => l.Trim()).ToArray();
	}

	int Count(string line) {
		return Lines().Count(l => l == line);
	}

	[Fact]
	public void TitleOpensLevelsRatesAndQuits() {
		Assert.Equal(80, PlayerPrefs.GetInt("4"));
		Tap("Rate");
		Assert.Equal(1, Count("opened market://details?id=com.example.carjunior"));
		Engine.HoldEscape();
		Engine.Frame(Step);
		Assert.True(Engine.quit);
		// Engine keeps running after quit; only the example's input loop checks it.
		Tap("Start");
		Assert.Equal("Levels", Application.loadedLevelName);
	}

	[Fact]
	public void SoundTurnsOffAndOnAcrossScenes() {
		Tap("Sound:On");
		// The button was drawn before the toggle, so one more frame is needed to see the new
		// label.
		Engine.Frame(Step);
		Assert.NotNull(Find("Sound:Off"));
		Assert.Equal(0f, GameObject.Find("Menu").transform.audio.volume);
		Tap("Start");
		Open(1);
		Assert.Equal(0f, GameObject.Find("Car").transform.audio.volume);
		Assert.Equal(0f, GameObject.Find("CrashSound").transform.audio.volume);
		Engine.Load(0);
		Engine.Frame(Step);
		Tap("Sound:Off");
		Engine.Frame(Step);
		Assert.NotNull(Find("Sound:On"));
		Assert.Equal(1f, GameObject.Find("Menu").transform.audio.volume);
	}

	[Fact]
	public void TitleCarSteersTowardItsTurnAndSpins() {
		Transform car = GameObject.Find("MenuCar").transform;
		Transform front = GameObject.Find("wheel_front_left").transform, rear = GameObject.Find("wheel_back_right").transform;
		float heading = car.rotation.eulerAngles.y, spin = front.localRotation.eulerAngles.x;
		int sameWay = 0, lastWay = 0, checkedFrames = 0;
		for (int frame = 0; frame < 600; frame++) {
			Engine.Frame(Step);
			// +1 while the heading grows; it stays between 150 and 210, so the difference never
			// wraps.
			int way = Math.Sign(car.rotation.eulerAngles.y - heading);
			sameWay = way == lastWay ? sameWay + 1 : 0;
			lastWay = way;
			heading = car.rotation.eulerAngles.y;
			float yaw = front.localRotation.eulerAngles.y;
			yaw = yaw > 180f ? yaw - 360f : yaw;
			Assert.InRange(Math.Abs(yaw), 0f, 26f);
			Assert.Equal(0f, rear.localRotation.eulerAngles.y);
			Assert.NotEqual(spin, front.localRotation.eulerAngles.x);
			spin = front.localRotation.eulerAngles.x;
			// After more than 25 frames of turning one way, the front wheels' yaw must share the
			// turn's sign.
			if (sameWay > 25) {
				Assert.Equal(way, Math.Sign(yaw));
				checkedFrames++;
			}
		}
		Assert.True(checkedFrames > 300);
	}

	[Fact]
	public void LevelSelectOpensOnlyUnlockedLevelsAndGoesHome() {
		Tap("Start");
		Engine.Frame(Step);
		Assert.Equal("textureOpen", Find("1").texture.name);
		// Draw index 3 is level 2's tile, locked in an empty prefs file.
		Drawn level2 = Engine.drawn[3];
		Assert.Equal("textureLocked", level2.texture.name);
		Tap(level2);
		Engine.Frame(Step);
		Assert.Equal("Levels", Application.loadedLevelName);
		Tap("textureHome");
		Assert.Equal("Menu", Application.loadedLevelName);
		Engine.Load(1);
		Engine.HoldEscape();
		Engine.Frame(Step);
		Assert.Equal("Menu", Application.loadedLevelName);
		// Escape held on two frames in a row reads as held, not pressed, on the second, so the
		// Menu does not quit.
		Engine.HoldEscape();
		Engine.Frame(Step);
		Assert.False(Engine.quit);
		Open(1);
		Assert.Equal("Level1", Application.loadedLevelName);
		Assert.Equal(1, GameControl.currentLevel);
	}

	[Fact]
	public void PromotionRowOpensItsSixAddresses() {
		Tap("Start");
		Engine.Frame(Step);
		for (int ad = 1; ad <= 6; ad++)
			Tap("ad" + ad + "Texture");
		// Each tap runs its own frame, so the opened lines come in tap order.
		Assert.Equal(new[] {
			"opened market://details?id=com.example.cargameame",
			"opened market://details?id=com.example.carparkingnaturel",
			"opened market://details?id=com.example.cargamepark",
			"opened market://details?id=com.example.carparkingnaturel",
			"opened market://details?id=com.example.carparkingnaturel",
			"opened https://www.facebook.com/pages/ExampleStudio/100000000000000",
		}, Lines().Where(l => l.StartsWith("opened")));
	}

	[Fact]
	public void RoundEndsOnTheSpotAndItsButtonsLeadOn() {
		Open(1);
		Place(0f, 0f, 0f);
		Frames(4.1f);
		Assert.NotNull(Find("textureStar3"));
		Tap("textureRestart");
		Assert.Equal(2, Count("scene 2 Level1 loaded"));
		Engine.Frame(Step);
		Finish(4f);
		Tap("textureLevels");
		Assert.Equal("Levels", Application.loadedLevelName);
		Open(1);
		Finish(4f);
		Tap("textureHome");
		Assert.Equal("Menu", Application.loadedLevelName);
		Open(1);
		Finish(4f);
		Tap("textureNext");
		Assert.Equal("Level2", Application.loadedLevelName);
		Assert.Equal(2, GameControl.currentLevel);
		// The first held frame leaves Level2 for Levels; the next two see Escape as held, so the
		// Menu is never reached and the game does not quit.
		for (int frame = 0; frame < 3; frame++) {
			Engine.HoldEscape();
			Engine.Frame(Step);
		}
		Assert.Equal("Levels", Application.loadedLevelName);
		Assert.False(Engine.quit);
	}

	[Fact]
	public void ProgressKeepsTheBestStarsAndTimeOutSavesNothing() {
		Open(1);
		Finish(4f);
		Assert.Equal(3, PlayerPrefs.GetInt("1d"));
		Assert.Equal(4, PlayerPrefs.GetInt("2d"));
		Tap("textureLevels");
		Engine.Frame(Step);
		Assert.Equal("textureOpen", Find("2").texture.name);
		Open(1);
		// A slower finish shows one star, but the saved three stays.
		Finish(30f);
		Assert.NotNull(Find("textureStar1"));
		Assert.Equal(3, PlayerPrefs.GetInt("1d"));
		Open(2);
		// Past level 2's limit the round shows "try again", greys Next and saves nothing new.
		Frames(41.1f);
		Place(0f, 0f, 0f);
		Engine.Frame(Step);
		Assert.NotNull(Find("try again"));
		Assert.True(Find("textureNext").grey);
		Tap("textureNext");
		Engine.Frame(Step);
		Assert.Equal("Level2", Application.loadedLevelName);
		Assert.Equal(4, PlayerPrefs.GetInt("2d"));
		Assert.Equal(0, PlayerPrefs.GetInt("3d"));
	}

	[Fact]
	public void FullScreenAdComesEverySevenFinishedRounds() {
		Open(1);
		int[] adRounds = new int[2];
		int ads = 0;
		for (int round = 1; round <= 16 && ads < 2; round++) {
			Finish(4f);
			if (Count("full-screen ad shown") > ads)
				adRounds[ads++] = round;
			Tap("textureRestart");
			Engine.Frame(Step);
		}
		Assert.Equal(2, ads);
		Assert.InRange(adRounds[0], 1, 8);
		Assert.Equal(7, adRounds[1] - adRounds[0]);
	}

	[Fact]
	public void StarsFollowThirdsOfTheLimit() {
		// The star counts never fall along this list, so each saved value equals the stars just
		// earned.
		foreach (var (elapsed, stars) in new[] { (55f, 1), (54f, 2), (29f, 2), (28f, 3) }) {
			Open(4);
			Finish(elapsed);
			Assert.NotNull(Find("textureStar" + stars));
			Assert.Equal(stars, PlayerPrefs.GetInt("4d"));
		}
	}

	[Fact]
	public void OnlyAStoppedCarOnTheSpotAfterThreeSecondsFinishes() {
		Open(1);
		Place(0f, 0f, 0f);
		Frames(3.9f);
		Assert.False(GameControl.EndGameState);
		// Moving at 1, sitting 0.85 off in x, or sitting 0.85 off in z each keep the round going;
		// the last place, 0.7 off on both axes at 0.9, still finishes.
		foreach (var (dx, dz, speed) in new[] { (0f, 0f, 1f), (0.85f, 0f, 0f), (0f, -0.85f, 0f) }) {
			Place(dx, dz, speed);
			Frames(0.2f);
			Assert.False(GameControl.EndGameState);
		}
		Place(0.7f, -0.7f, 0.9f);
		Engine.Frame(Step);
		Assert.True(GameControl.IsComplete);
	}

	[Fact]
	public void LevelWithoutALimitCountsDownFromFifty() {
		Open(26);
		Assert.Equal("textureTime", Find("50").texture.name);
	}

	[Fact]
	public void NextOnTheLastLevelIsRefused() {
		Open(40);
		Finish(4f);
		// Next from Level40 asks for index 42, one past Level40's index of 41.
		Tap("textureNext");
		Engine.Frame(Step);
		Assert.Equal(1, Count("scene 42 is not in the scene list; the scene stays"));
		Assert.Equal("Level40", Application.loadedLevelName);
	}

	[Fact]
	public void GridDrawsEachSavedState() {
		// Levels 3 to 6 get 4, 1, 2 and 3; with level 2 locked, this gives the five textures from
		// draw index 3.
		for (int level = 3; level <= 6; level++)
			PlayerPrefs.SetInt(level + "d", new[] { 4, 1, 2, 3 }[level - 3]);
		Engine.Load(1);
		Engine.Frame(Step);
		Assert.Equal(new[] { "textureLocked", "textureOpen", "texture1Star", "texture2Star", "texture3Star" },
			Engine.drawn.Skip(3).Take(5).Select(d => d.texture.name));
	}

	[Fact]
	public void LayoutScalesPerAxis() {
		Screen.width = 1600;
		Screen.height = 960;
		Engine.Load(1);
		Engine.Frame(Step);
		Assert.Equal(140f, Find("1").rect.width);
		Assert.Equal(140f, Find("1").rect.height);
		Open(1);
		Assert.Equal(140f, Find("textureTime").rect.width);
	}
}
