/*
 * Builds a small splash-like scene for each test and drives the splash and menu buttons through
 * Engine clicks, hovers and key presses, stepping frames between checks. The scene holds a camera
 * with Preload, its LoadingImg child, a progress text and a panel that the buttons are parented
 * to. Tests register the scenes a button may load with Engine.RegisterScene, usually before
 * building the splash. The exception is the wait test, which registers track 1 afterwards to show
 * that loading waits for Preload. PlayerPrefs and AudioListener values are mostly set before
 * Splash because some buttons read them as soon as they wake.
 */
using UnityEngine;
using Xunit;

namespace GameTests
{
	/// <summary>Splash menu buttons (jobs 1-8), each in a small "Splash"-like scene.</summary>
	public class SplashTests : SceneTest
	{
		/// <summary>
		/// Filled in on every Splash build so tests can check slide positions and the progress text
		/// after frames run.
		/// </summary>
		GameObject panel, loadingImg, progText;
		/// <summary>
		/// Two distinct one-pixel textures, so Assert.Same can tell the normal image from the hover
		/// or second image.
		/// </summary>
		readonly Texture normal = new Texture2D(1, 1) { name = "normal" }, over = new Texture2D(1, 1) { name = "over" };
		/// <summary>
		/// Distinct clips, so audio.lastPlayed shows which sound a button actually played.
		/// </summary>
		readonly AudioClip hover = new AudioClip("hover"), beep = new AudioClip("beep");

		/// <summary>
		/// xUnit makes a new instance for every test, so each test starts with no sponsor and only
		/// the sponsor tests set one.
		/// </summary>
		public SplashTests() { Preload.sponsor = null; }

		/// <summary>
		/// A track's build index is its number shifted by Game.offsetLevelNum; for example, track 2
		/// is registered at 2 + offsetLevelNum with an empty scene body.
		/// </summary>
		static void Track(int trackNum, string name) { Engine.RegisterScene(trackNum + Game.offsetLevelNum, name, () => { }); }

		// The main camera with Preload and its LoadingImg child, the progress text, a panel for the buttons.
		void Splash(System.Action buttons, int index = 0, string name = "Splash")
		{
			// The buttons callback runs inside the scene builder after panel exists, so Button can
			// parent each button to it.
			Scene(index, name, () =>
			{
				GameObject cam = Make("Main Camera");
				cam.tag = "MainCamera";
				cam.AddComponent<Camera>();
				cam.AddComponent<Preload>();
				loadingImg = Make("LoadingImg", cam.transform);
				// LoadingImg starts off to the left at x = -1, which the slide asserts measure
				// against: past -0.7 after a click, and at 0 or more once the wait shows.
				loadingImg.transform.localPosition = new Vector3(-1, 0, 0);
				progText = Make("progText");
				progText.AddComponent<GUIText>();
				panel = Make("Panel");
				buttons();
			});
			// One frame lets the new scene's components wake before the test acts on them.
			Frames(1);
		}

		/// <summary>
		/// The collider lets the button receive mouse events, and the MeshRenderer gives it the
		/// material whose colour and texture the asserts read.
		/// </summary>
		T Button<T>(string name = "Button") where T : MonoBehaviour
		{
			GameObject b = Make(name, panel.transform);
			b.AddComponent<BoxCollider>();
			b.AddComponent<MeshRenderer>();
			return b.AddComponent<T>();
		}

		[Fact]
		public void NewGame_Click_SavesFreshProgressSlidesAndLoadsTrackOne()
		{
			// Progress of 3 is saved first to show that New Game resets both keys to 1.
			PlayerPrefs.SetInt("unlockLevel", 3);
			PlayerPrefs.SetInt("trackNum", 3);
			// Garage sits at offsetLevelNum itself, so track 1 is the next index.
			Engine.RegisterScene(Game.offsetLevelNum, "Garage", () => { });
			Track(1, "Medieval");
			splash_btn_NewGame b = null;
			Splash(() => { b = Button<splash_btn_NewGame>(); b.beep = beep; });

			Engine.Click(b.gameObject);
			Assert.Same(beep, b.audio.lastPlayed);
			Assert.Equal(1, PlayerPrefs.GetInt("unlockLevel"));
			Assert.Equal(1, PlayerPrefs.GetInt("trackNum"));
			// After four frames the panel has begun sliding right and LoadingImg has moved in from
			// -1.
			Frames(4);
			Assert.True(panel.transform.localPosition.x > 0.3f);
			Assert.True(loadingImg.transform.localPosition.x > -0.7f);

			// Forty further frames give the slide and the scene load time to finish.
			Frames(40);
			Assert.Equal(1 + Game.offsetLevelNum, Application.loadedLevel);
			Assert.Equal("Medieval", Application.loadedLevelName);
		}

		[Fact]
		public void NewGame_WaitsForPreloadReadyBeforeLoading()
		{
			splash_btn_NewGame b = null;
			// No track is registered yet, so Preload is not ready and the load triggered by the
			// click has to wait.
			Splash(() => b = Button<splash_btn_NewGame>());
			Engine.Click(b.gameObject);
			Frames(60);
			Assert.Equal("Splash", Application.loadedLevelName);
			Assert.True(progText.activeSelf);
			Assert.True(loadingImg.transform.localPosition.x >= 0);

			// Registering track 1 now lets Preload become ready, and five frames are enough for
			// the waiting load to run.
			Track(1, "Medieval");
			Frames(5);
			Assert.Equal("Medieval", Application.loadedLevelName);
		}

		[Fact]
		public void Continue_Click_LoadsTrackSavedAtClickTime()
		{
			PlayerPrefs.SetInt("unlockLevel", 2);
			PlayerPrefs.SetInt("trackNum", 1);
			Track(1, "Medieval");
			Track(2, "Desert");
			splash_btn_Continue c = null;
			Splash(() => { c = Button<splash_btn_Continue>(); c.snd_MouseUp = beep; });
			PlayerPrefs.SetInt("trackNum", 2);   // a level button saved track 2 after Continue started

			Engine.Click(c.gameObject);
			Assert.Same(beep, c.audio.lastPlayed);
			Frames(40);
			// The loaded index follows trackNum 2, the value at click time, not 1 from when the
			// button woke.
			Assert.Equal(2 + Game.offsetLevelNum, Application.loadedLevel);
		}

		[Fact]
		public void Continue_WithoutSavedProgress_IsGreyInertAndStoresTrackOne()
		{
			Track(1, "Medieval");
			splash_btn_Continue c = null;
			Splash(() => { c = Button<splash_btn_Continue>(); c.btnTexture = normal; c.btnTextureOV = over; c.snd_Hover = hover; });
			// With no unlockLevel saved, the button turns grey and writes trackNum 1 as soon as it
			// wakes.
			Assert.Equal(Color.grey, c.renderer.material.color);
			Assert.Equal(1, PlayerPrefs.GetInt("trackNum"));

			// Both hover and click are ignored: no texture swap, no sound and no scene load.
			Engine.Hover(c.gameObject);
			Engine.Click(c.gameObject);
			Frames(40);
			Assert.Same(normal, c.renderer.material.mainTexture);
			Assert.Null(c.audio.lastPlayed);
			Assert.Equal("Splash", Application.loadedLevelName);
		}

		[Fact]
		public void Continue_GotoSceneNum_WinsOverSavedTrack()
		{
			PlayerPrefs.SetInt("unlockLevel", 1);
			Track(1, "Medieval");
			Engine.RegisterScene(5, "Arena", () => { });
			splash_btn_Continue c = null;
			// A gotoSceneNum of 5 takes precedence over the saved track 1 and loads the scene at
			// index 5.
			Splash(() => { c = Button<splash_btn_Continue>(); c.gotoSceneNum = 5; });
			Engine.Click(c.gameObject);
			Frames(40);
			Assert.Equal("Arena", Application.loadedLevelName);
		}

		/// <summary>
		/// Builds count level buttons numbered from 1, each with a lock child that the button shows
		/// or hides according to unlockLevel.
		/// </summary>
		level_btn[] LevelButtons(int count)
		{
			level_btn[] b = new level_btn[count];
			Splash(() =>
			{
				for (int i = 0; i < count; i++)
				{
					b[i] = Button<level_btn>("Level" + (i + 1));
					b[i].btnLevelNum = i + 1;
					b[i].snd_Hover = hover;
					Make("lock", b[i].transform);
				}
			});
			return b;
		}

		[Fact]
		public void LevelSelect_UnlockLevel3_OpensOneToThreeAndLoadsTheClickedTrack()
		{
			PlayerPrefs.SetInt("unlockLevel", 3);
			Track(1, "Medieval");
			Track(2, "Desert");
			level_btn[] b = LevelButtons(4);
			// With unlockLevel 3, buttons 1 to 3 are active, unlocked and mid grey, while button 4
			// stays locked and dark grey.
			for (int i = 0; i < 3; i++)
			{
				Assert.True(b[i].isActive);
				Assert.False(b[i].transform.FindChild("lock").gameObject.activeSelf);
				Assert.Equal(new Color(0.5f, 0.5f, 0.5f), b[i].renderer.material.color);
			}
			Assert.False(b[3].isActive);
			Assert.True(b[3].transform.FindChild("lock").gameObject.activeSelf);
			Assert.Equal(new Color(0.2f, 0.2f, 0.2f), b[3].renderer.material.color);

			Engine.Click(b[1].gameObject);
			Frames(10);
			// Track 2 is registered, so the progress text reads 100% shortly after the click.
			Assert.Equal("100%", progText.GetComponent<GUIText>().text);
			Frames(120);
			Assert.Equal(2, PlayerPrefs.GetInt("trackNum"));
			Assert.Equal("Desert", Application.loadedLevelName);
		}

		[Fact]
		public void LevelSelect_LockedButton_IgnoresTheMouse()
		{
			Track(1, "Medieval");
			// With no unlockLevel saved, even the level 1 button is locked.
			level_btn b = LevelButtons(1)[0];
			Engine.Hover(b.gameObject);
			Engine.Click(b.gameObject);
			Frames(130);
			Assert.Null(b.audio.lastPlayed);
			Assert.Equal(new Color(0.2f, 0.2f, 0.2f), b.renderer.material.color);
			// trackNum keeps 0, the default for a missing key, because the locked click saved
			// nothing.
			Assert.Equal(0, PlayerPrefs.GetInt("trackNum"));
			Assert.Equal("Splash", Application.loadedLevelName);
		}

		[Fact]
		public void LevelSelect_ProgressText_ShowsPercentOfTheClickedTrackWhileStreaming()
		{
			PlayerPrefs.SetInt("unlockLevel", 2);
			Track(1, "Medieval");   // track 2 is not streamed yet
			level_btn[] b = LevelButtons(2);
			Engine.Click(b[1].gameObject);
			Frames(10);
			// Progress is shown for the clicked track 2, which has no scene registered, hence 0%.
			Assert.Equal("0%", progText.GetComponent<GUIText>().text);
			Frames(120);
			Assert.Equal(2, PlayerPrefs.GetInt("trackNum"));
		}

		[Fact]
		public void FullVersion_Click_OpensTheSite()
		{
			splash_btn_FullVersion f = null;
			Splash(() => { f = Button<splash_btn_FullVersion>(); f.beep = beep; });
			Engine.Click(f.gameObject);
			Assert.Same(beep, f.audio.lastPlayed);
			// Without a sponsor, the click both opens the fixed site through OpenURL and runs a
			// window.open script for it.
			Assert.True(Logged("Application.OpenURL: http://quadaria.example"));
			Assert.True(Logged("Application.ExternalEval: window.open('http://quadaria.example', '_top');"));
		}

		[Fact]
		public void FullVersion_HoverTexture_ShowsOnHoverAndExitKeepsFullBrightness()
		{
			splash_btn_FullVersion f = null;
			Splash(() => { f = Button<splash_btn_FullVersion>(); f.btnTexture = normal; f.btnTextureOV = over; });
			Engine.Hover(f.gameObject);
			Assert.Same(over, f.renderer.material.mainTexture);
			Engine.Leave(f.gameObject);
			Assert.Same(normal, f.renderer.material.mainTexture);
			Assert.Equal(new Color(1, 1, 1), f.renderer.material.color);
		}

		/// <summary>
		/// With a sponsor set, the button stays on scene 0 with its collider off, stays clickable
		/// on scene 1 and is destroyed on scene 2. The bool cast is Unity's check that the object
		/// still exists.
		/// </summary>
		[Theory]
		[InlineData(0, true, false)]
		[InlineData(1, true, true)]
		[InlineData(2, false, false)]
		public void FullVersion_WithSponsor_OffOnSplashAndGonePastTheOffset(int scene, bool kept, bool clickable)
		{
			Preload.sponsor = "sponsor.example";
			splash_btn_FullVersion f = null;
			Splash(() => f = Button<splash_btn_FullVersion>(), scene, "Scene" + scene);
			Assert.Equal(kept, (bool)f.gameObject);
			if (kept) Assert.Equal(clickable, f.collider.enabled);
		}

		[Fact]
		public void FullVersion_WithSponsor_OpensItsUrlEscapedForTheScript()
		{
			// The sponsor address holds a backslash and a quote: OpenURL gets them unchanged,
			// while the script copy escapes each with a backslash.
			Preload.sponsor = "sponsor.example/a\\b'c";
			splash_btn_FullVersion f = null;
			Splash(() => f = Button<splash_btn_FullVersion>(), 1, "Garage");
			Engine.Click(f.gameObject);
			Assert.True(Logged("Application.OpenURL: http://sponsor.example/a\\b'c"));
			Assert.True(Logged("window.open('http://sponsor.example/a\\\\b\\'c', '_top');"));
		}

		[Fact]
		public void FullVersion_InRace_IgnoresHoverAndClicks()
		{
			splash_btn_FullVersion f = null;
			Game g = null;
			Splash(() => { f = Button<splash_btn_FullVersion>(); f.soundhover = hover; g = Make("Game").AddComponent<Game>(); });
			// In race mode, hover plays no sound and clicks open nothing; once mode is finish,
			// clicks work again.
			g.mode = "race";
			Engine.Hover(f.gameObject);
			Engine.Click(f.gameObject);
			Assert.Null(f.audio.lastPlayed);
			Assert.False(Logged("Application.OpenURL"));

			g.mode = "finish";
			Engine.Click(f.gameObject);
			Assert.True(Logged("Application.OpenURL"));
		}

		[Fact]
		public void Quit_Click_LoadsSplash()
		{
			// Quit is clicked on scene 2 and goes to scene 0, registered here as Splash.
			Engine.RegisterScene(0, "Splash", () => { });
			splash_btn_QUIT q = null;
			Splash(() => q = Button<splash_btn_QUIT>(), 2, "Medieval");
			Engine.Click(q.gameObject);
			Frames(1);
			Assert.Equal("Splash", Application.loadedLevelName);
		}

		[Fact]
		public void Back_Click_LoadsThePreviousScene()
		{
			Engine.RegisterScene(2, "Medieval", () => { });
			splash_btn_back b = null;
			// Back is clicked on scene index 3 and loads index 2, one below the current scene.
			Splash(() => { b = Button<splash_btn_back>(); b.beep = beep; }, 3, "Desert");
			Engine.Click(b.gameObject);
			Assert.Same(beep, b.audio.lastPlayed);
			Frames(1);
			Assert.Equal(2, Application.loadedLevel);
		}

		[Fact]
		public void Back_NotEnabled_IsRemoved()
		{
			splash_btn_back b = null;
			Splash(() => { b = Button<splash_btn_back>(); b.isEnabled = false; });
			// With isEnabled false the button destroys its own object, so Unity's bool check turns
			// false.
			Assert.False(b.gameObject);
		}

		[Fact]
		public void Mute_ClickMutesAndMKeyUnmutes()
		{
			splash_btn_mute m = null;
			Splash(() => { m = Button<splash_btn_mute>(); m.btnTexture = normal; m.btnTexture2 = over; });
			Assert.Same(normal, m.renderer.material.mainTexture);

			// A click mutes by pausing the listener and setting its volume to 0, and switches to
			// btnTexture2.
			Engine.Click(m.gameObject);
			Assert.True(AudioListener.pause);
			Assert.Equal(0f, AudioListener.volume);
			Assert.Same(over, m.renderer.material.mainTexture);

			// The M key toggles the mute back off.
			Engine.PressKey("M");
			Frames(1);
			Assert.False(AudioListener.pause);
			Assert.Equal(1f, AudioListener.volume);
			Assert.Same(normal, m.renderer.material.mainTexture);
		}

		[Fact]
		public void Mute_AfterSceneChange_IconFollowsMutedStateAndClickUnmutes()
		{
			// AudioListener state carries over from earlier scenes, so a new mute button must
			// start with the muted icon.
			AudioListener.pause = true;
			AudioListener.volume = 0;
			splash_btn_mute m = null;
			Splash(() => { m = Button<splash_btn_mute>(); m.btnTexture = normal; m.btnTexture2 = over; });
			Assert.Same(over, m.renderer.material.mainTexture);

			Engine.Click(m.gameObject);
			Assert.False(AudioListener.pause);
			Assert.Equal(1f, AudioListener.volume);
			Assert.Same(normal, m.renderer.material.mainTexture);
		}

		[Fact]
		public void MenuButton_HoverExitAndClick()
		{
			menu_btn_Continue b = null;
			Splash(() => { b = Button<menu_btn_Continue>(); b.btnTexture = normal; b.btnTextureOV = over; b.snd_Hover = hover; b.snd_MouseUp = beep; });
			Assert.Same(normal, b.renderer.material.mainTexture);
			Engine.Hover(b.gameObject);
			Assert.Same(over, b.renderer.material.mainTexture);
			Assert.Same(hover, b.audio.lastPlayed);
			Engine.Leave(b.gameObject);
			Assert.Same(normal, b.renderer.material.mainTexture);
			Engine.Click(b.gameObject);
			Assert.Same(beep, b.audio.lastPlayed);
			// One frame after the click, the Splash scene has loaded.
			Frames(1);
			Assert.Equal("Splash", Application.loadedLevelName);
		}
	}
}
