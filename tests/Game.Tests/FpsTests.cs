/*
 * Builds scenes holding either an FPS player or a weapon holder, drives them with simulated key
 * presses and frame steps, and checks component fields, PlayerPrefs, HUD text and the one-shot
 * sounds that were spawned. Player and Weapons fill in the fields that the test bodies read (fp,
 * walker, weapons and gun, or inventory), so each test calls one of them before it asserts
 * anything. Each optional setup delegate runs inside the scene builder, so it can override the
 * defaults before the player's first frames.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace GameTests
{
	/// <summary>The FPS player (job 26) and weapon switching (job 27).</summary>
	public class FpsTests : SceneTest
	{
		/// <summary>
		/// Null until Player runs; the setup delegate that Player takes may already use them,
		/// because they are assigned before it runs.
		/// </summary>
		FPSPlayer fp;
		FPSRigidBodyWalker walker;
		PlayerWeapons weapons;
		WeaponBehavior gun;

		/// <summary>
		/// xUnit creates a new instance for each test, so every test starts with this static flag
		/// cleared, whatever an earlier test left in it.
		/// </summary>
		public FpsTests() { Game.optionsMenuVisible = false; }

		/// <summary>
		/// The reticle assertions compare Crosshair.texture.name against this name, so the name is
		/// all that matters here.
		/// </summary>
		static Texture2D Tex(string name) { return new Texture2D(8, 8) { name = name }; }

		/// <summary>
		/// The player instantiates these prefabs; the tests find the copies as
		/// "LevelLoadFade(Clone)" and "PainFade(Clone)".
		/// </summary>
		static GameObject Prefab(string name, System.Type script)
		{
			GameObject p = Engine.NewPrefab(name);
			p.AddComponent(script);
			return p;
		}

		// A track scene with a main camera, a Game whose player car is parked (not in it), and the FPS
		// player with the prefabs and parts its Start and FixedUpdate use. Saved health is read at Start.
		void Player(System.Action setup = null)
		{
			Scene(2, "Medieval", () =>
			{
				GameObject cam = Make("Main Camera");
				cam.tag = "MainCamera";
				cam.AddComponent<Camera>();
				Game g = Make("Game").AddComponent<Game>();
				GameObject car = Make("Car");
				// The car is inactive, so the Game has a player car that is not in the scene's
				// play.
				car.SetActive(false);
				g.player = car.AddComponent<Car>();

				GameObject p = Make("Player");
				p.AddComponent<AudioSource>();
				p.AddComponent<Ironsights>();
				walker = p.AddComponent<FPSRigidBodyWalker>();
				fp = p.AddComponent<FPSPlayer>();
				fp.levelLoadFadeObj = Prefab("LevelLoadFade", typeof(LevelLoadFade));
				fp.painFadeObj = Prefab("PainFade", typeof(PainFade));
				fp.healthGuiObj = Prefab("HealthGui", typeof(HealthText));
				// With this child, the HUD instance carries two HealthText components, and Hud
				// returns both. The tests read the colour from the first and the text from the
				// second.
				Make("HealthText", fp.healthGuiObj.transform).AddComponent<HealthText>();
				fp.helpGuiObj = Prefab("HelpGui", typeof(GUIText));
				fp.CrosshairGuiObj = Prefab("Crosshair", typeof(GUITexture));
				GameObject w = Make("Weapons", p.transform);
				weapons = w.AddComponent<PlayerWeapons>();
				GameObject gunObj = Make("Gun", w.transform);
				gun = gunObj.AddComponent<WeaponBehavior>();
				weapons.weaponOrder = new[] { gunObj };
				fp.weaponObj = w;
				fp.pauseGame = KeyCode.P;
				fp.zoom = KeyCode.Z;
				// All bits are set, so the player's raycasts hit every layer.
				fp.rayMask.value = ~0;
				fp.aimingReticle = Tex("aim");
				fp.pickupReticle = Tex("pickup");
				fp.swapReticle = Tex("swap");
				fp.noPickupReticle = Tex("noPickup");
				fp.painLittle = new AudioClip("painLittle");
				fp.painBig = new AudioClip("painBig");
				fp.painDrown = new AudioClip("painDrown");
				fp.die = new AudioClip("die");
				fp.dieDrown = new AudioClip("dieDrown");
				// This runs after all the defaults above, so a test's changes win over them.
				if (setup != null) setup();
			});
			// Two frames let Start and the first physics steps run before a test looks at
			// anything.
			Frames(2);
		}

		GUITexture Crosshair { get { return fp.CrosshairGuiObjInstance.GetComponent<GUITexture>(); } }
		HealthText[] Hud { get { return fp.healthGuiObjInstance.GetComponentsInChildren<HealthText>(); } }
		/// <summary>
		/// Each spawned "One shot audio" object stands for one played clip, so a pain or death
		/// sound counts once for every time it played.
		/// </summary>
		static string[] Sounds() { return Engine.SceneObjects.Where(o => o.name == "One shot audio").Select(o => o.GetComponent<AudioSource>().clip.name).ToArray(); }

		[Fact]
		public void Start_FadesInFromBlackAndShowsSavedHealth()
		{
			PlayerPrefs.SetInt("health", 60);
			Player();
			GameObject fade = GameObject.Find("LevelLoadFade(Clone)");
			// Right after Start, the fade overlay is nearly opaque.
			Assert.True(fade.GetComponent<GUITexture>().color.a > 0.9f);
			Assert.Equal(60f, fp.hitPoints);
			Assert.All(Hud, h => Assert.Equal("60", h.guiText.text));
			Assert.Equal(new Vector3(0.5f, 0.5f, 0), fp.CrosshairGuiObjInstance.transform.position);

			// After 110 frames, the overlay has destroyed itself. Unity's bool conversion then
			// reports it as false.
			Frames(110);
			Assert.False(fade);
			Assert.True(fp);   // fading in does not reload the level
		}

		[Fact]
		public void Start_IgnoresSavedHealthOfOne()
		{
			// A saved value of 1 is not used; the player starts at 100 instead.
			PlayerPrefs.SetInt("health", 1);
			Player();
			Assert.Equal(100f, fp.hitPoints);
		}

		[Fact]
		public void PauseKey_PausesAndResumesAtTheSpeedBefore()
		{
			Player();
			// The pause toggle must bring back 0.35 here, not a default of 1. The frame between
			// the two presses makes the second press a new key-down.
			Time.timeScale = 0.35f;
			Engine.PressKey("P");
			Frames(1);
			Assert.Equal(0f, Time.timeScale);
			Frames(1);
			Engine.PressKey("P");
			Frames(1);
			Assert.Equal(0.35f, Time.timeScale);
		}

		[Theory]
		[InlineData(Ironsights.zoomType.hold, 5, false)]
		[InlineData(Ironsights.zoomType.toggle, 30, true)]
		[InlineData(Ironsights.zoomType.both, 5, true)]
		[InlineData(Ironsights.zoomType.both, 30, false)]
		public void Zoom_ModeDecidesWhetherReleasingEndsAiming(Ironsights.zoomType mode, int heldFrames, bool zoomedAfter)
		{
			// Hold mode drops the zoom on release. Toggle mode keeps it. In both mode, a short
			// 5-frame press acts like toggle and a 30-frame hold acts like hold.
			Player(() => fp.GetComponent<Ironsights>().zoomMode = mode);
			Engine.HoldKey("Z", heldFrames);
			Frames(heldFrames);
			Assert.True(fp.zoomed);
			Frames(3);
			Assert.Equal(zoomedAfter, fp.zoomed);
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void Zoom_HidesCrosshairUnlessUnarmedAndShowsItAfter(bool unarmed)
		{
			// An unarmed player keeps the crosshair while zoomed. Once the hold ends, the
			// crosshair comes back in either case.
			Player(() => { fp.GetComponent<Ironsights>().zoomMode = Ironsights.zoomType.hold; gun.unarmed = unarmed; });
			Engine.HoldKey("Z", 10);
			Frames(10);
			Assert.Equal(unarmed, Crosshair.enabled);
			Frames(15);
			Assert.True(Crosshair.enabled);
		}

		[Theory]
		[InlineData("weaponSlotsFull", "swap")]
		[InlineData("weaponOwned", "noPickup")]
		[InlineData("weaponNew", "pickup")]
		[InlineData("health", "healthOwn")]
		[InlineData("plain", "pickup")]
		public void PickupReticle_ShowsWhatLookingAtAUsableAllows(string item, string reticle)
		{
			// The item sits 1.5 units ahead. With 1 of 1 slots used and an unowned weapon, the
			// reticle is swap. An owned weapon gives noPickup, and a free slot (1 of 2) gives
			// pickup. A health item shows its own texture, and a plain Usable shows pickup.
			GameObject it = null;
			Player(() =>
			{
				it = Make("Item");
				it.tag = "Usable";
				it.transform.position = new Vector3(0, 0, 1.5f);
				it.AddComponent<BoxCollider>();
				if (item.StartsWith("weapon")) it.AddComponent<WeaponPickup>();
				if (item == "health") it.AddComponent<HealthPickup>().healthPickupReticle = Tex("healthOwn");
				gun.addsToTotalWeaps = true;
				gun.haveWeapon = item == "weaponOwned";
				weapons.totalWeapons = 1;
				weapons.maxWeapons = item == "weaponSlotsFull" ? 1 : 2;
			});
			Frames(25);
			Assert.Equal(reticle, Crosshair.texture.name);
			// Looking at a usable shows the reticle at alpha 0.5. Looking away goes back to aim at
			// 0.25.
			Assert.Equal(0.5f, Crosshair.color.a);

			it.SetActive(false);
			Frames(1);
			Assert.Equal("aim", Crosshair.texture.name);
			Assert.Equal(0.25f, Crosshair.color.a);
		}

		/// <summary>
		/// Healing is capped at the maximum: 90 + 25 gives 100. The HUD colour follows the result:
		/// 30 is yellow and 20 is red.
		/// </summary>
		[Theory]
		[InlineData(90, 25, 100, "white")]
		[InlineData(20, 10, 30, "yellow")]
		[InlineData(10, 10, 20, "red")]
		public void Heal_IsCappedAndColoursTheHud(int saved, float heal, float expected, string colour)
		{
			PlayerPrefs.SetInt("health", saved);
			Player();
			fp.HealPlayer(heal);
			Frames(1);
			Assert.Equal(expected, fp.hitPoints);
			Assert.All(Hud, h => Assert.Equal(expected.ToString(), h.guiText.text));
			Assert.Equal(expected, PlayerPrefs.GetInt("health"));
			Assert.Equal(Named(colour), Hud[0].guiText.material.color);
		}

		static Color Named(string colour) { return colour == "red" ? Color.red : colour == "yellow" ? Color.yellow : Color.white; }

		/// <summary>
		/// A 10-point hit from 100 plays painLittle and a 35-point hit plays painBig. From 45 or
		/// 30, even a 10-point hit plays painBig. Holding breath plays painDrown instead.
		/// </summary>
		[Theory]
		[InlineData(100, 10, false, "painLittle", "white")]
		[InlineData(100, 35, false, "painBig", "white")]
		[InlineData(45, 10, false, "painBig", "yellow")]
		[InlineData(30, 10, false, "painBig", "red")]
		[InlineData(100, 10, true, "painDrown", "white")]
		public void Damage_SavesHealthFlashesAndPicksPainSound(int saved, float damage, bool holdingBreath, string sound, string colour)
		{
			PlayerPrefs.SetInt("health", saved);
			Player(() => walker.holdingBreath = holdingBreath);
			fp.ApplyDamage(damage);
			Frames(1);
			Assert.Equal(saved - damage, fp.hitPoints);
			Assert.Equal(saved - damage, PlayerPrefs.GetInt("health"));
			Assert.Equal((saved - damage).ToString(), Hud[1].guiText.text);
			Assert.Equal(Named(colour), Hud[0].guiText.material.color);
			Assert.True(GameObject.Find("PainFade(Clone)"));
			Assert.Equal(new[] { sound }, Sounds());
		}

		[Fact]
		public void Damage_PainSoundAtMostEveryHalfSecond()
		{
			Player();
			fp.ApplyDamage(5);
			Frames(1);
			fp.ApplyDamage(5);
			Frames(1);
			Assert.Single(Sounds());
			Frames(40);
			fp.ApplyDamage(5);
			Frames(1);
			Assert.Equal(2, Sounds().Length);
		}

		[Theory]
		[InlineData(false, "die")]
		[InlineData(true, "dieDrown")]
		public void Death_StopsThePlayerFadesOutAndRestartsAtFullHealth(bool drowning, string sound)
		{
			// The 150-point hit is fatal. It stops input and sprint and resets the saved health to
			// the maximum of 120.
			Player(() => { fp.maximumHitPoints = 120; walker.drowning = drowning; walker.inputX = 1; walker.inputY = 1; });
			FPSPlayer dead = fp;
			fp.ApplyDamage(150);
			Assert.Contains(sound, Sounds());
			Assert.Equal(0f, walker.inputX);
			Assert.Equal(0f, walker.inputY);
			Assert.True(walker.cancelSprint);
			Assert.Equal(120, PlayerPrefs.GetInt("health"));
			// These calls on the dead player still leave hitPoints at -50.
			dead.HealPlayer(50);
			dead.ApplyDamage(10);
			Assert.Equal(-50f, dead.hitPoints);

			// The fade-out reloads the level. A new player instance then starts at the saved 120.
			Frames(110);
			Assert.NotSame(dead, fp);
			Assert.Equal(120f, fp.hitPoints);
		}

		// ---- weapon switching ----

		List<WeaponScript> inventory;

		/// <summary>
		/// The index is set before Start, so the given weapon is the one drawn at the first frame.
		/// </summary>
		WeaponManager Weapons(int count, int index)
		{
			WeaponManager wm = null;
			Scene(2, "Medieval", () =>
			{
				GameObject holder = Make("WeaponHolder");
				wm = holder.AddComponent<WeaponManager>();
				inventory = new List<WeaponScript>();
				for (int i = 0; i < count; i++) inventory.Add(Make("Weapon" + i, holder.transform).AddComponent<WeaponScript>());
				wm.weaponInventory = inventory;
				wm.index = index;
			});
			Frames(1);
			return wm;
		}

		/// <summary>
		/// Drawn needs both conditions: an active object with a disabled script is still
		/// holstering.
		/// </summary>
		bool Drawn(int i) { return inventory[i].gameObject.activeSelf && inventory[i].enabled; }

		[Fact]
		public void WeaponKey2_OnTheLastOfThree_SwitchesToTheFirst()
		{
			// Key 2 on the last of three weapons wraps the index to 0 at once. The old weapon's
			// script is disabled in that first frame, and the new weapon is drawn after 30 frames.
			WeaponManager wm = Weapons(3, 2);
			Assert.True(Drawn(2));
			Assert.False(inventory[0].gameObject.activeSelf || inventory[1].gameObject.activeSelf);

			Engine.PressKey("2");
			Frames(1);
			Assert.Equal(0, wm.index);
			Assert.False(inventory[2].enabled);
			Frames(30);
			Assert.True(Drawn(0));
			Assert.False(inventory[2].gameObject.activeSelf);
			Assert.Same(inventory[0], wm.SelectedWeapon);
		}

		/// <summary>
		/// Key 2 moves forward and key 1 moves back. Key 1 from index 0 wraps to 2.
		/// </summary>
		[Theory]
		[InlineData(3, 0, "2", 1)]
		[InlineData(3, 1, "1", 0)]
		[InlineData(3, 0, "1", 2)]
		public void WeaponKeys_CycleBothWaysAndWrap(int count, int start, string key, int expected)
		{
			WeaponManager wm = Weapons(count, start);
			Engine.PressKey(key);
			Frames(30);
			Assert.Equal(expected, wm.index);
			Assert.True(Drawn(expected));
			Assert.Equal(1, inventory.Count(w => w.gameObject.activeSelf));
		}

		[Fact]
		public void WeaponKeys_SingleWeaponIsNotHolstered()
		{
			Weapons(1, 0);
			Engine.PressKey("2");
			Frames(1);
			Assert.True(Drawn(0));
		}

		[Fact]
		public void WeaponKeys_OneSwitchAtATime()
		{
			// The second press comes two frames into a switch and is ignored. A later press, after
			// the switch is done, moves the index on.
			WeaponManager wm = Weapons(3, 0);
			Engine.PressKey("2");
			Frames(2);
			Engine.PressKey("2");
			Frames(2);
			Assert.Equal(1, wm.index);
			Frames(30);
			Engine.PressKey("2");
			Frames(1);
			Assert.Equal(2, wm.index);
		}

		[Fact]
		public void WeaponKeys_NoSwitchWhilePaused()
		{
			WeaponManager wm = Weapons(3, 0);
			// With timeScale at 0, a key press changes neither the index nor the drawn weapon.
			Time.timeScale = 0;
			Engine.PressKey("2");
			Frames(30);
			Assert.Equal(0, wm.index);
			Assert.True(Drawn(0));
		}
	}
}
