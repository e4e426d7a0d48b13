/*
 * Runs race-track features inside scenes built by the TrackScene base: the finish box effects,
 * capture the flag in a Photon room this client hosts, the stored route data, the path recorder,
 * skid-mark meshes and the hover float force. Local helpers build flags, bases, the arena and
 * hover bodies. The arena tests wrap their work in try/finally so the static Game.arenaMode is
 * cleared even when an assert fails. Tests advance time with Frames or Until and check Game (g),
 * the cars, the scene objects and the log.
 */
using System.Collections;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace GameTests
{
	/// <summary>Finish effects, capture the flag, track data, skid marks and the hover float (jobs 21-25).</summary>
	public class TrackTests : TrackScene
	{
		// ---- 21. finish effects ----

		[Fact]
		public void FinishBox_EffectsOffAtTheStart_OnWithTheSoundAtTheFinish()
		{
			OfflineMedieval();
			// The finish box comes from the Medieval scene, and all five of its particle objects
			// start inactive.
			FinishBox box = (FinishBox)Object.FindObjectOfType(typeof(FinishBox));
			GameObject[] effects = { box.ps1, box.ps2, box.ps3, box.ps4, box.ps5 };
			Assert.All(effects, e => Assert.False(e.activeSelf));
			Until("race");
			Vector3 line = box.transform.position;
			// The player is moved onto the line position at its own height so the finish triggers
			// within the next frames.
			Put(g.player, new Vector3(line.x, g.player.tf.position.y, line.z));
			Frames(2);
			Assert.Equal("finish", g.mode);
			Assert.All(effects, e => Assert.True(e.activeSelf));
			Assert.Equal(box.finishSnd, box.GetComponent<AudioSource>().lastPlayed);
		}

		// ---- 22. capture the flag ----

		static Flag MakeFlag(string team, Vector3 position)
		{
			// The flag is a 4x6x4 trigger named by team, with a cloth child carrying
			// InteractiveCloth.
			GameObject flag = Trigger("flag-" + team, position, new Vector3(4, 6, 4));
			Child(flag.transform, "cloth", Vector3.zero).gameObject.AddComponent<InteractiveCloth>();
			return flag.AddComponent<Flag>();
		}

		static void MakeBase(string team, Vector3 position)
		{
			GameObject b = new GameObject("BaseTeam-" + team);
			b.transform.position = position;
			Trigger("baseTrig-" + team, position, new Vector3(10, 6, 10)).transform.parent = b.transform;
			// The spawn point is 0.5 above the base and 20 units toward the middle: z 30 for the
			// red base at 50 and z -30 for the blue base at -50.
			new GameObject("spawnPos_" + team).transform.position = position + new Vector3(0, 0.5f, position.z > 0 ? -20 : 20);
		}

		/// <summary>
		/// An arena (capture the flag) in a room this client hosts: a red car that woke before the room
		/// was made (so NetCar takes it for a remote car) and the blue player's car, woken in the room
		/// (its scene view is the master's, so it is the player). Teams are assigned; the battle is on.
		/// </summary>
		static Car Arena(out Car enemy)
		{
			Game.multiplayerMode = "arena";
			Game.arenaMode = "ctf";
			Car player = null, red = null;
			Scene(2, "Arena", () =>
			{
				Basics(Vector3.zero);
				GameObject photon = new GameObject("Photon");
				photon.AddComponent<PhotonView>();
				photon.AddComponent<GameManager>();
				MakeFlag("red", new Vector3(0, 1, 50));
				MakeFlag("blue", new Vector3(0, 1, -50));
				MakeBase("red", new Vector3(60, 0, 50));
				MakeBase("blue", new Vector3(60, 0, -50));
				red = Place(2, "Red", false, new Vector3(-60, 0.5f, 50), Quaternion.identity);
				player = Place(1, "Blue", true, new Vector3(-60, 0.5f, -50), Quaternion.identity);
				// The player is kept inactive so that it wakes only after the room exists.
				player.gameObject.SetActive(false);
				g.player = player;
			});
			// Connecting and creating the room take a frame each, so this client is master before
			// the player wakes.
			PhotonNetwork.ConnectUsingSettings("1");
			Frames(1);
			PhotonNetwork.CreateRoom("ctf", true, true, 8, new Hashtable(), new string[0]);
			Frames(1);
			player.gameObject.SetActive(true);
			Frames(1);
			// Teams are assigned after the player wakes, and the battle mode is started as a
			// coroutine on Game.
			player.assignTeam("blue");
			red.assignTeam("red");
			g.StartCoroutine(g.setMode("battle"));
			enemy = red;
			return player;
		}

		/// <summary>
		/// Returns the point under a named object at car height 0.5, which drives the car straight
		/// into that object's trigger.
		/// </summary>
		static Vector3 Ground(string name) { Vector3 p = GameObject.Find(name).transform.position; return new Vector3(p.x, 0.5f, p.z); }

		[Fact]
		public void CaptureTheFlag_GrabTheEnemyFlag_CarryItHome_ScoreForTheTeam()
		{
			try
			{
				Car enemy;
				Car car = Arena(out enemy);
				Flag red = GameObject.Find("flag-red").GetComponent<Flag>();
				Assert.True(car.isPlayer && !enemy.isPlayer && enemy.isEnemy);
				Frames(400);   // a capture within 8 s of the last counts as spam
				Put(car, Ground("flag-red"));
				Frames(2);
				Assert.Equal(car, red.ownerCar);
				Assert.Equal(red, car.flagAttached);
				// Flag ownership is also stored in the room's custom properties under
				// flagOwner_red, holding the carrier's nameID.
				Assert.Equal(car.nameID, PhotonNetwork.room.customProperties["flagOwner_red"]);
				Assert.True(Shows("grabbed red flag!"));
				Put(car, new Vector3(30, 0.5f, 0));
				Frames(1);
				// Moving the car drags the flag along, keeping it within 2.5 units.
				Assert.True(Vector3.Distance(red.transform.position, car.tf.position) < 2.5f, "carried");
				Put(car, Ground("BaseTeam-blue"));
				Frames(2);
				Assert.True(red.attachedToBase);
				Assert.Equal(GameObject.Find("BaseTeam-blue").transform.position, red.transform.position);
				Assert.Null(car.flagAttached);
				Assert.Equal("flagCaptured", g.mode);
				Assert.Equal(1, car.flagsWon);
				Assert.Equal(1, g.teamBlueFlags);
				Assert.Equal(100, car.xpEarned);   // flagWinBonusCoef x one enemy
				Assert.True(Shows("captured the flag! +1 blue Team!"));
				Frames(260);   // the next round: the flags leave the bases, the player is back at its spawn
				Assert.Equal("battle", g.mode);
				Assert.False(red.attachedToBase);
				Assert.True(Vector3.Distance(GameObject.Find("spawnPos_blue").transform.position, car.tf.position) < 0.5f, "at " + car.tf.position);
			}
			finally { Game.arenaMode = ""; }
		}

		[Fact]
		public void Flags_TheOwnFlagIsLeft_AWreckDropsTheFlagItCarries()
		{
			try
			{
				Car enemy;
				Car car = Arena(out enemy);
				Flag red = GameObject.Find("flag-red").GetComponent<Flag>(), blue = GameObject.Find("flag-blue").GetComponent<Flag>();
				Vector3 redStart = red.transform.position;
				// Driving over the team's own flag takes nothing.
				Put(car, Ground("flag-blue"));
				Frames(2);
				Assert.Null(blue.ownerCar);
				Assert.Null(car.flagAttached);
				Put(car, Ground("flag-red"));
				Frames(2);
				Assert.Equal(red, car.flagAttached);
				// Losing 100 health wrecks the car, which returns the flag to its start and resets
				// the room property to an empty string.
				car.addHealth(-100);
				Assert.True(car.killedHoldingFlag);
				Assert.Null(car.flagAttached);
				Assert.Null(red.ownerCar);
				Assert.Equal(redStart, red.transform.position);
				Assert.Equal("", PhotonNetwork.room.customProperties["flagOwner_red"]);
			}
			finally { Game.arenaMode = ""; }
		}

		// ---- 23. track data and recording ----

		[Fact]
		public void Paths_MedievalHasTheTestRouteOrTheFullCircuit_OtherScenesNone()
		{
			// Version test gives the 27-point test route, and in both versions the finish line
			// number equals the point count.
			Game.gameVersion = "test";
			Scene(2, "Medieval", () => new GameObject("Game").AddComponent<Game>());
			Assert.Equal(27, Game.paths.points.length);
			Assert.Equal(27, Game.paths.pFinishLinePathNum);
			Point first = (Point)Game.paths.points[0];
			Assert.Equal(new Vector3(-434.3f, 253.3f, 1457.6f), first.position);
			Assert.Equal(new Quaternion(0, 1, 0, 0), first.rotation);
			Game.gameVersion = "1.0";
			// Reloading scene 2 rebuilds the route for version 1.0, giving 514 points.
			Engine.LoadScene(2);
			Assert.Equal(514, Game.paths.points.length);
			Assert.Equal(514, Game.paths.pFinishLinePathNum);
			// Desert has no route at all.
			Scene(3, "Desert", () => new GameObject("Game").AddComponent<Game>());
			Assert.Equal(0, Game.paths.points.length);
			Assert.Equal(0, Game.paths.pFinishLinePathNum);
		}

		[Fact]
		public void PathRecord_APointEvery12Units_PLogsThemAsSourceLines()
		{
			Transform rec = null;
			Scene(2, "Test", () => { rec = new GameObject("Recorder").transform; rec.gameObject.AddComponent<PathRecord>(); });
			Frames(1);
			// Starting from z 0, a point is kept only after moving more than 12 units from the
			// last kept one. So 12 is skipped, 13 is kept, 20 is skipped (7 past 13) and 26 is
			// kept (13 past 13).
			foreach (float z in new[] { 12f, 13f, 20f, 26f })
			{
				rec.position = new Vector3(0, 0, z);
				Frames(1);
			}
			PathRecord record = rec.GetComponent<PathRecord>();
			Assert.Equal(new[] { 13f, 26f }, record.points.ConvertAll(p => p.position.z).ToArray());
			// Each kept point leaves a sphere marker whose collider is turned off.
			Assert.Equal(2, Count("Sphere"));
			Assert.False(GameObject.Find("Sphere").collider.enabled);
			// Pressing p logs every point as a points.Push source line.
			Engine.PressKey("p");
			Frames(2);
			Assert.Contains("points.Push(new Point( Vector3(0.0, 0.0, 13.0), Quaternion(0.0, 0.0, 0.0, 1.0)));\n"
				+ "points.Push(new Point( Vector3(0.0, 0.0, 26.0), Quaternion(0.0, 0.0, 0.0, 1.0)));\n", log);
		}

		// ---- 24. skid marks ----

		[Fact]
		public void Skidmarks_ACarSlidingSidewaysLaysAStripMesh()
		{
			Car car = Flat();
			Until("race");
			Meshtrail marks = (Meshtrail)Object.FindObjectOfType(typeof(Meshtrail));
			// A velocity of 60 along the car's right axis makes it slide sideways.
			car.rb.velocity = car.tf.right * 60;
			Frames(10);
			Mesh mesh = marks.GetComponent<MeshFilter>().mesh;
			Assert.True(mesh.vertices.Length >= 8, "vertices " + mesh.vertices.Length);
			// Each segment of the strip uses 4 vertices and 6 triangle indices.
			Assert.Equal(0, mesh.vertices.Length % 4);
			Assert.Equal(mesh.vertices.Length / 4 * 6, mesh.triangles.Length);
			// The slide also emits smoke from the marks' particle child and plays the car's skid
			// clip.
			Assert.True(marks.GetComponentInChildren(typeof(ParticleEmitter)) is ParticleEmitter smoke && smoke.emitCount > 0);
			SoundController sound = car.GetComponent<SoundController>();
			Assert.Contains(car.transform.GetComponents<AudioSource>(), s => s.clip == sound.skidClip && s.isPlaying);
		}

		[Fact]
		public void Meshtrail_SlotsAreReusedModuloMaxMarks_StaleMarksAreSkipped_IntensityCapped()
		{
			Meshtrail marks = null, short_ = null;
			Scene(2, "Test", () =>
			{
				marks = new GameObject("Marks").AddComponent<Meshtrail>();
				short_ = new GameObject("Short").AddComponent<Meshtrail>();
			});
			int last = -1;
			// Feeding each returned index back as lastIndex chains 1500 marks into one strip; the
			// final returned index is 1499.
			for (int k = 0; k < 1500; k++) last = marks.AddSkidMark(new Vector3(0, 0, k), Vector3.up, 0.5f, last, 1);
			Assert.Equal(1499, last);
			// A negative intensity adds no mark and returns -1.
			Assert.Equal(-1, short_.AddSkidMark(Vector3.zero, Vector3.up, -0.1f, -1, 1));
			// Two linked marks at intensity 5 make one segment, whose colour alpha the asserts
			// show capped at 1.
			short_.AddSkidMark(new Vector3(0, 0, 1), Vector3.up, 5, short_.AddSkidMark(Vector3.zero, Vector3.up, 5, -1, 1), 1);
			Frames(1);
			Mesh mesh = marks.GetComponent<MeshFilter>().mesh;
			// 1024 slots; those of marks 476 and 477 join to marks already overwritten (lastIndex <= 1500 - 1024).
			Assert.Equal(1022 * 4, mesh.vertices.Length);
			Assert.Equal(1022 * 6, mesh.triangles.Length);
			Assert.Equal(new Vector3(-0.5f, 0.02f, 1024), mesh.vertices[2]);   // slot 0 now holds mark 1024
			Assert.Equal(new Vector3(-0.5f, 0.02f, 1023), mesh.vertices[0]);
			Mesh one = short_.GetComponent<MeshFilter>().mesh;
			Assert.Equal(4, one.vertices.Length);
			Assert.All(one.colors, c => Assert.Equal(1f, c.a));
		}

		// ---- 25. hover float ----

		static Rigidbody Hover(float x, float height, int layer)
		{
			// Builds a 4x1x4 box with its top at y 0 on the given layer, plus a gravity-free body
			// with Float at the given height above or below it.
			GameObject surface = new GameObject("Surface");
			surface.layer = layer;
			surface.transform.position = new Vector3(x, -0.5f, 0);
			surface.AddComponent<BoxCollider>().size = new Vector3(4, 1, 4);
			GameObject hover = new GameObject("Hover");
			hover.transform.position = new Vector3(x, height, 0);
			Rigidbody rb = hover.AddComponent<Rigidbody>();
			rb.useGravity = false;
			hover.AddComponent<Float>();
			return rb;
		}

		[Fact]
		public void Float_LiftsTenTimesTheDepthBelowLayer19_PullsDownTenTimesTheHeightAbove()
		{
			Rigidbody under = null, above = null;
			Scene(2, "Test", () => { under = Hover(0, -2, 19); above = Hover(10, 2, 19); });
			Frames(1);
			Near(20 * 0.02f, under.velocity.y);   // force 20 on mass 1 for one step
			Near(-20 * 0.02f, above.velocity.y);
			// Float also logs the force it applies, once positive and once negative.
			Assert.Contains("20", log);
			Assert.Contains("-20", log);
		}

		[Fact]
		public void Float_OtherLayersAndSurfacesOutOfReachGiveNoLift()
		{
			Rigidbody other = null, far = null;
			// A surface on layer 0 and one 11 units below the body both produce no vertical
			// velocity.
			Scene(2, "Test", () => { other = Hover(0, 2, 0); far = Hover(10, 11, 19); });
			Frames(1);
			Assert.Equal(0f, other.velocity.y);
			Assert.Equal(0f, far.velocity.y);
		}
	}
}
