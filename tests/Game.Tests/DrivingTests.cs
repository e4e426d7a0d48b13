/*
 * Drives the game's car, camera, gun and damage scripts through small built scenes one frame at a
 * time and checks their results against worked numbers. TrackScene builds the scenes: a test
 * registers a builder under scene index 2, or loads the example's Medieval track, then runs frames
 * with held or pressed keys. It reads results off the scene objects, private fields, the on-screen
 * text and the log. Objects a test needs later are made inside the builder callbacks and captured
 * in locals. The tests' own counts treat 50 frames as one second, 0.02 s a frame, and the time
 * figures below use that.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace GameTests
{
	/// <summary>
	/// Base of the driving and track tests: small track scenes built from the example's car prefabs
	/// (Scenes.CarPrefab), and what the tests look at in them.
	/// </summary>
	public abstract class TrackScene : SceneTest
	{
		/// <summary>
		/// Looked up again on every use, so it names the Game of the scene loaded last.
		/// </summary>
		protected static Game g { get { return (Game)Object.FindObjectOfType(typeof(Game)); } }

		/// <summary>A car from prefab num placed as the player's or an AI car, as the track scene places them.</summary>
		protected static Car Place(int num, string name, bool player, Vector3 position, Quaternion rotation)
		{
			return Scenes.PlaceCar(num, name, player, position, rotation);
		}

		/// <summary>Game, the chase camera, CamPan1..3 and flat ground whose top is at ground.y.</summary>
		protected static void Basics(Vector3 ground)
		{
			GameObject game = new GameObject("Game");
			game.AddComponent<Game>();
			GameObject cam = new GameObject("Main Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			cam.AddComponent<CarCam>();
			// CamPan1..3 stand 30, 60 and 90 units along +x from the ground point and 15 above it:
			// the three views the pan visits.
			for (int i = 1; i <= 3; i++) new GameObject("CamPan" + i).transform.position = ground + new Vector3(30 * i, 15, 0);
			GameObject floor = new GameObject("Ground");
			// The box is 10 high and centred 5 below ground.y, so its top face lies exactly at
			// ground.y; 600 wide, it reaches 300 each way.
			floor.transform.position = ground + new Vector3(0, -5, 0);
			floor.AddComponent<BoxCollider>().size = new Vector3(600, 10, 600);
		}

		/// <summary>Scene "Test" (no route): the player's car num at the origin facing +z on flat ground.</summary>
		protected static Car Flat(int num = 1, System.Action<Car> more = null)
		{
			Car car = null;
			// car is assigned only inside the builder, so the value returned below is the car
			// placed when LoadScene(2) built the scene.
			Engine.RegisterScene(2, "Test", () =>
			{
				Basics(Vector3.zero);
				// Half a unit up, so the car starts just above the floor top at y 0.
				car = Place(num, "PlayerCar", true, new Vector3(0, 0.5f, 0), Quaternion.identity);
				if (more != null) more(car);
			});
			Engine.LoadScene(2);
			return car;
		}

		/// <summary>
		/// Set by each Route build and read by At, so At works only after Route has loaded its
		/// scene; a later Route replaces it.
		/// </summary>
		static Paths route;

		/// <summary>Point i of the test route at the height a car rests on the route's ground.</summary>
		protected static Vector3 At(int i) { Vector3 p = ((Point)route.points[i]).position; return new Vector3(p.x, p.y - 1.5f, p.z); }

		/// <summary>Scene "Medieval" with Game.gameVersion "test": the 27-point test route, straight toward -z, ground under it, the player at point 0.</summary>
		protected static Car Route(System.Action more = null)
		{
			Game.gameVersion = "test";
			Car car = null;
			Engine.RegisterScene(2, "Medieval", () =>
			{
				route = new Paths(1);
				Point start = (Point)route.points[0];
				// The ground point is 2 below the first route point and 150 toward -z, the way the
				// route runs, so the floor covers from 150 behind the start to 450 ahead of it.
				Basics(start.position + new Vector3(0, -2, -150));
				// 1.5 below the point, the same height At gives, and with the point's rotation so
				// the car faces along the route.
				car = Place(1, "PlayerCar", true, start.position + new Vector3(0, -1.5f, 0), start.rotation);
				if (more != null) more();
			});
			Engine.LoadScene(2);
			return car;
		}

		/// <summary>Runs frames until the game is in that mode (at most max).</summary>
		protected static void Until(string mode, int max = 1200)
		{
			// Stops as soon as the mode matches; if max frames pass first, the assertion fails and
			// shows the mode the game is in.
			for (int i = 0; i < max && g.mode != mode; i++) Engine.RunFrames(1);
			Assert.Equal(mode, g.mode);
		}

		protected static void Put(Car car, Vector3 position)
		{
			// Velocities are zeroed so a car moved by hand does not carry its old speed into the
			// next frame.
			car.tf.position = position;
			car.rb.velocity = Vector3.zero;
			car.rb.angularVelocity = Vector3.zero;
		}

		protected static Transform Child(Transform parent, string name, Vector3 localPosition)
		{
			return Scenes.Child(parent.gameObject, name, localPosition).transform;
		}

		protected static object Private(object o, string field)
		{
			// GetField returns null when there is no such private instance field, so a misspelt
			// name fails with a NullReferenceException, not an assertion.
			return o.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(o);
		}

		protected static GameObject Trigger(string name, Vector3 position, Vector3 size)
		{
			GameObject o = new GameObject(name);
			o.transform.position = position;
			BoxCollider box = o.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = size;
			return o;
		}

		/// <summary>
		/// An absolute band of tolerance on each side of expected, both ends included.
		/// </summary>
		protected static void Near(float expected, float actual, float tolerance = 1e-3f) { Assert.InRange(actual, expected - tolerance, expected + tolerance); }

		/// <summary>
		/// Looks only at the last clip each AudioSource on the object played, so an earlier clip
		/// replaced by a later one on the same source is not seen.
		/// </summary>
		protected static bool Played(GameObject o, AudioClip clip) { foreach (AudioSource s in o.transform.GetComponents<AudioSource>()) if (s.lastPlayed == clip) return true; return false; }

		/// <summary>
		/// Matches whole names, so instantiated prefabs are counted under their "(Clone)" names.
		/// </summary>
		protected static int Count(string name) { int n = 0; foreach (GameObject x in Engine.SceneObjects) if (x.name == name) n++; return n; }

		protected static bool Shows(string text) { return GUI.ScreenText().Contains(text); }

		/// <summary>The example's Medieval track with the network off, one frame in.</summary>
		protected static void OfflineMedieval()
		{
			// Set before the scenes are registered and loaded, so the track starts with the
			// network already off.
			Game.dbNetOff = true;
			Scenes.RegisterAll();
			Engine.LoadScene(Scenes.MedievalIndex);
			Frames(1);
		}
	}

	public class DrivingTests : TrackScene
	{
		// ---- 15. single-player race ----

		[Fact]
		public void SinglePlayerRace_PanCountdownRaceAndFinish_UnlocksTheNextTrack()
		{
			OfflineMedieval();
			Assert.Equal("pan", g.mode);
			// The pan shows each CamPan view in turn before the countdown, from CamPan1 on.
			List<int> shown = new List<int>();
			Transform cam = Camera.main.transform;
			// Each frame marks any CamPan the camera is within 1 unit of; shown keeps first-seen
			// order and holds each view once, so the assertion checks the order, not only the set.
			for (int i = 0; i < 1200 && g.mode == "pan"; i++)
			{
				for (int p = 1; p <= 3; p++)
					if (Vector3.Distance(GameObject.Find("CamPan" + p).transform.position, cam.position) < 1 && !shown.Contains(p)) shown.Add(p);
				Frames(1);
			}
			Assert.Equal(new[] { 1, 2, 3 }, shown);
			Stoplight lights = (Stoplight)Object.FindObjectOfType(typeof(Stoplight));
			Assert.Equal("countdown", g.mode);
			Assert.Equal("red", lights.lightState);
			Until("race");
			Assert.Equal("green", lights.lightState);
			Assert.Equal(4, Game.totalRacers);
			Car ai = GameObject.Find("AI1").GetComponent<Car>();
			Vector3 aiStart = ai.tf.position;
			// Sixty frames, 1.2 s, in which the AI must pass its first route point and move more
			// than 5 units.
			Frames(60);
			Assert.True(ai.pCurPathNum > 0 && Vector3.Distance(ai.tf.position, aiStart) > 5, "the AI car drives along the route");
			// The player holds accelerate all through the wait, yet the AI is still expected to
			// cross first.
			Engine.HoldKey("up", 600);
			Until("finish", 600);
			Assert.True(ai.enemyIsFinished, "the AI car crossed the finish line first");
			// Finishing Medieval stores level 2 as unlocked.
			Assert.Equal(2, PlayerPrefs.GetInt("unlockLevel"));
			// One more frame lets the GUI draw the finish text before it is read.
			Frames(1);
			Assert.True(Shows("FINISHED!"));
		}

		[Fact]
		public void Laps_TheLineCountsALapOnlyPastHalfTheRoute_TheRaceEndsAfterTotalLaps()
		{
			// The finish box is 40 wide and 2 deep, 6 toward +z from point 0, that is just behind
			// the start, since the route runs toward -z.
			Car car = Route(() => Trigger("FinishBox", At(0) + new Vector3(0, 0, -6), new Vector3(40, 10, 2)));
			g.totalLaps = 2;
			Until("race");
			Vector3 line = GameObject.Find("FinishBox").transform.position;
			// walk sets the car on each point in turn with one frame apiece, since progress counts
			// one point a step; cross parks it in the box for 15 frames so the line registers.
			System.Action<int, int> walk = (from, to) => { for (int i = from; i <= to; i++) { Put(car, At(i)); Frames(1); } };
			System.Action cross = () => { Put(car, line); Frames(15); };

			walk(1, 13);
			// Points 1 to 13 met: 13 of the 27.
			Assert.Equal(13, car.pcPathsMetCurLap);
			cross();
			Assert.Equal(1, car.pCurLap);   // 13 of 27 is not more than half
			// The lap was refused and the count kept, so meeting point 1 again makes 14, more than
			// 13.5, half of 27.
			walk(1, 1);
			Assert.Equal(14, car.pcPathsMetCurLap);
			cross();
			Assert.Equal(2, car.pCurLap);
			Assert.True(Shows("Lap 2/2"));
			// After lap 2 the count starts over, so 14 new points are walked before the last
			// crossing.
			walk(1, 14);
			cross();
			// Lap 3 is past totalLaps 2, which ends the race.
			Assert.Equal(3, car.pCurLap);
			Assert.Equal("finish", g.mode);
		}

		[Fact]
		public void PathProgress_OnePointAFrameTowardTheNearerNeighbour_GoalFiveAhead_HeldOrWrappedAtTheEnd()
		{
			Car car = Route();
			Until("race");
			// Set from point 0 onto point 3: progress moves one point a frame, so it reads 1 after
			// one frame and 3 after five more, where it then stays.
			Put(car, At(3));
			Frames(1);
			Assert.Equal(1, car.pCurPathNum);
			Frames(5);
			Assert.Equal(3, car.pCurPathNum);
			Assert.Equal(7, car.pGoalPathNum);      // five past 2, the point held before the last step
			Assert.Equal(3, car.pcPathsMetCurLap);
			Put(car, At(1));
			Frames(5);
			Assert.Equal(1, car.pCurPathNum);
			Assert.Equal(3, car.pcPathsMetCurLap);  // steps back are not counted
			// Point 26 is the last of 27; the 30 frames cover the 25 single steps up from point 1.
			Put(car, At(26));
			Frames(30);
			Assert.Equal(26, car.pCurPathNum);      // one lap: the last point holds
			Assert.Equal(26, car.pGoalPathNum);     // 25 + 5 past the end is held at the last point
			// With two laps the last point no longer holds, so one frame wraps progress to the
			// start.
			g.totalLaps = 2;
			Frames(1);
			Assert.Equal(0, car.pCurPathNum);       // more laps: wraps to the start
			Assert.Equal(4, car.pGoalPathNum);      // 26 + 5 - 27
		}

		// ---- 16. driving ----

		[Fact]
		public void Driving_UpAndRightSpeedTheCarUpAndTurnItRight()
		{
			Car car = Flat();
			Until("race");
			// Both keys held for 100 frames, 2 s; a yaw between 30 and 180 is a turn to the right
			// that has not swung all the way round.
			Engine.HoldKey("up", 100);
			Engine.HoldKey("right", 100);
			Frames(100);
			Assert.True(car.rb.velocity.magnitude > 20, "speed " + car.rb.velocity.magnitude);
			float yaw = car.tf.eulerAngles.y;
			Assert.True(yaw > 30 && yaw < 180, "yaw " + yaw);
		}

		[Fact]
		public void Gears_EachAddsAQuarterOfTheSpeedLeft_TopsFor120()
		{
			Car car = Flat();
			Frames(1);
			// gearSpeeds is private, so it is read by reflection; each gear adds a quarter of what
			// is left up to top speed 120: 30, 30 + 0.25 x 90 = 52.5, 52.5 + 0.25 x 67.5 = 69.375,
			// then 82.03 and 91.52, rounded to one place for the comparison.
			float[] tops = (float[])Private(car, "gearSpeeds");
			Assert.Equal(new[] { 30f, 52.5f, 69.4f, 82.0f, 91.5f }, Array.ConvertAll(tops, t => (float)Math.Round(t, 1)));
		}

		[Fact]
		public void Throttle_ForwardPowerBuildsFromRest_ReverseBrakesWithFirstGearForceAtOnce()
		{
			Car car = Flat();
			Until("race");
			Frames(5);
			Engine.HoldKey("up", 3);
			Frames(2);
			// Power rises 200/s x 10 from rest: 40 a step, pushing mass x power x throttleCoef 2 x dt.
			Near(0.032f, car.rb.velocity.z, 1e-4f);
			Frames(1);
			// The second step pushes with power 80, twice the first: 0.032 + 0.064 = 0.096, less a
			// little drag, hence the looser tolerance.
			Near(0.0952f, car.rb.velocity.z, 1e-3f);
			Frames(10);
			Assert.Equal(0f, car.rb.velocity.magnitude);   // idle under 2 stops the car
			// 30 x 30 x 120/91.5 is about 1180.3; over the same step as the forward push, 1180.3 x
			// 0.02 x 0.02 = 0.472, and with no throttle coefficient applied.
			Engine.HoldKey("down", 3);
			Frames(2);
			// Against the motion (0 counts as forward) the first gear's force 30 x 30 x 120/91.5 acts at once.
			Near(-0.472f, car.rb.velocity.z, 1e-3f);
		}

		[Fact]
		public void Steering_TurnLimitFallsWithSpeed_BrakingMirrorsTheWheel()
		{
			Car car = Flat();
			// The limit falls 2.5 for each 30 of speed from 15 at rest and stays at 10 from speed
			// 60 upward.
			Assert.Equal(15f, car.EvaluateSpeedToTurn(0));
			Assert.Equal(12.5f, car.EvaluateSpeedToTurn(30));
			Assert.Equal(10f, car.EvaluateSpeedToTurn(60));
			Assert.Equal(10f, car.EvaluateSpeedToTurn(100));
			Until("race");
			// Reversing with the wheel right swings the nose left, as the turn follows the speed.
			Engine.HoldKey("down", 60);
			Engine.HoldKey("right", 60);
			Frames(60);
			// relativeVelocity is in the car's own frame, so a negative z means moving backward.
			Assert.True(car.relativeVelocity.z < -2, "reversing");
			float yaw = car.tf.eulerAngles.y;
			// A yaw between 180 and 355 is a turn to the left of 0.
			Assert.True(yaw > 180 && yaw < 355, "yaw " + yaw);
			// Braking while rolling forward mirrors the wheel too: right turns the nose left.
			Frames(20);
			// Facing +z again and rolling forward at 20; the check wants it still rolling forward
			// (z over 2) while the nose has swung left.
			car.tf.rotation = Quaternion.identity;
			car.rb.velocity = new Vector3(0, 0, 20);
			Engine.HoldKey("down", 10);
			Engine.HoldKey("right", 10);
			Frames(10);
			yaw = car.tf.eulerAngles.y;
			Assert.True(car.relativeVelocity.z > 2 && yaw > 180 && yaw < 355, "yaw " + yaw);
		}

		[Fact]
		public void Turbo_BurnsThirtyASecondRefillsFive_AndStartsAgainOnlyPast20()
		{
			Transform meter = null;
			// The meter object is made inside the builder and handed to the car once loading is
			// done.
			Car car = Flat(1, c => { meter = new GameObject("TurbometerBubbles").transform; });
			car.turboMeter = meter.gameObject;
			Until("race");
			try
			{
				// The finally puts the static speedometerVers back even when an assertion fails,
				// so it does not leak into other tests.
				Game.speedometerVers = 2;
				Engine.HoldKey("left shift", 101);
				// 101 frames, just over 2 s, burn about 60 juice at 30 a second, 0.6 a frame,
				// leaving the 40 the meter shows.
				Frames(101);
				Assert.True(car.turboActive);
				Assert.True(Played(car.gameObject, car.snd_Boost));
				Near(0.75f, meter.localPosition.z, 0.01f);   // 40 juice: 5 - 2 - 2.25
			}
			finally { Game.speedometerVers = 1; }
			// Version 2 left turboMeterZ at 5: the meter now runs from 0 (full) to 5 (empty).
			Engine.HoldKey("left shift", 67);
			// 67 more frames burn 40.2, more than the 40 left, so the tank runs dry and the turbo
			// stops.
			Frames(67);
			Assert.False(car.turboActive);                 // empty: 0.6 a step
			Near(5f, meter.localPosition.z, 0.01f);
			Assert.True(Played(car.gameObject, car.snd_ThrustPowerdown));
			Engine.HoldKey("left shift", 150);
			// 150 frames, 3 s, refill 5 a second to 15; the meter moves 0.05 a unit of juice, so
			// it stands at 5 - 0.75 = 4.25.
			Frames(150);
			Assert.False(car.turboActive);                 // 15 juice is not enough to start
			Near(5 - 0.05f * 15, meter.localPosition.z, 0.01f);
			Engine.HoldKey("left shift", 52);
			// 52 frames, 1.04 s, add 5.2 for 20.2, just past the 20 needed to start.
			Frames(52);
			Assert.True(car.turboActive);                  // past 20
		}

		[Fact]
		public void Jump_SpaceLiftsACarWithWheelsDown_NotOneInTheAir()
		{
			Car car = Flat();
			Until("race");
			// Two frames let the car settle on its wheels before the jump.
			Frames(2);
			Engine.PressKey("space");
			Frames(1);
			// One press sets the upward speed to 30 at once.
			Near(30, car.rb.velocity.y, 0.01f);
			Assert.True(Played(car.gameObject, car.snd_Jump));
			// After 1.2 s the car is still off the ground, so a second press must add nothing;
			// gravity keeps lowering the upward speed, so it ends below vy.
			Frames(60);
			float vy = car.rb.velocity.y;
			Engine.PressKey("space");
			Frames(1);
			Assert.True(car.rb.velocity.y < vy, "no jump in the air");
		}

		[Fact]
		public void Handbrake_XHalvesSidewaysDragAndLightsTheTail_ReleaseRampsItBack()
		{
			Car car = Flat();
			// The test makes both tail lights so their enabled state can be read.
			car.TailLightL = new GameObject("TailL").AddComponent<Light>();
			car.TailLightR = new GameObject("TailR").AddComponent<Light>();
			Until("race");
			Assert.False(car.TailLightL.enabled);
			Engine.HoldKey("x", 50);
			// Held 50 frames, one second.
			Frames(50);
			Assert.True(car.handbrake);
			Assert.Equal(1f, car.dragMultiplier.x);        // dragMultiplier.x 2 at Start, times handbrakeXDragFactor 0.5
			Assert.True(car.TailLightL.enabled && car.TailLightR.enabled);
			// Released after frame 50; 26 frames on, about half the one-second ramp, the drag
			// stands halfway from 1 back to 2.
			Frames(26);
			Assert.False(car.handbrake);
			Assert.False(car.TailLightL.enabled);
			Near(1.5f, car.dragMultiplier.x, 0.05f);       // back over as long as it was held (1 s)
			Frames(30);
			Assert.Equal(2f, car.dragMultiplier.x);
		}

		[Fact]
		public void ResetAndFlip_RPutsTheCarFivePointsBack_AnUpsideDownCarIsTurnedOverAfterResetTime()
		{
			Car car = Route();
			Until("race");
			// After points 1 to 8 progress is 8; R puts the car five points back, on point 3 and 2
			// units above it.
			for (int i = 1; i <= 8; i++) { Put(car, At(i)); Frames(1); }
			Engine.PressKey("r");
			Frames(1);
			Assert.Equal(3, car.pCurPathNum);
			Point p = (Point)Game.paths.points[3];
			Assert.True(Vector3.Distance(car.tf.position, p.position + new Vector3(0, 2, 0)) < 0.5f, "at point 3: " + car.tf.position);
			Frames(100);
			// Turned upside down and lifted one unit, so the car rests on its roof.
			car.tf.rotation = Quaternion.Euler(new Vector3(0, 180, 180));
			car.tf.position = car.tf.position + new Vector3(0, 1, 0);
			// 240 frames, 4.8 s, are not yet enough to turn it over; 20 more, 5.2 s in all, are.
			Frames(240);
			Assert.True(car.tf.up.y < -0.9f, "still on its roof");
			Frames(20);
			Assert.True(car.tf.up.y > 0.99f, "flipped back");
		}

		[Fact]
		public void Health_RegainsHalfTheRegenRateASecond_CappedAt100_TheBarShowsAHit()
		{
			Car car = Flat();
			Until("race");
			// From 100 to 50; the green bar's height is health over 100.
			car.addHealth(-50);
			Transform bar = car.tf.Find("HealthBar");
			Transform green = bar.Find("HealthGreen");
			Assert.True(green.renderer.enabled);
			Near(0.5f, green.localScale.y);
			Frames(20);
			Near(1.5f, bar.localScale.z);                    // 1 / armorCoef x 1.5, each frame alike
			Frames(80);
			// 100 frames, 2 s, at 0.5 a second, half the regen rate: 50 + 1 = 51.
			Near(51f, car.health, 0.01f);
			Assert.False(green.renderer.enabled);           // hidden again after 40 frames
			// 99.9 plus 0.5 over the next 50 frames would pass 100, but health stops there.
			car.health = 99.9f;
			Frames(50);
			Assert.Equal(100f, car.health);
		}

		[Fact]
		public void Explode_AtZeroTheWreckThrowsItsTires_RespawnsAtACheckpointAfterRespawnDelay()
		{
			Car car = Route(() =>
			{
				// Respawn points sit on route points 4, 10 and 16.
				for (int i = 1; i <= 3; i++) new GameObject("respawn" + i).transform.position = At(4 + 6 * (i - 1));
			});
			Until("race");
			// Health to 0 blows the car up within one frame: one explosion and four thrown tires.
			car.addHealth(-100);
			Frames(1);
			Assert.False(car.isActive);
			Assert.Equal(1, Count("Explosion(Clone)"));
			Assert.Equal(4, Count("BlastTire(Clone)"));
			Assert.True(Played(car.gameObject, car.snd_Explode));
			Assert.False(car.gun.gameObject.activeSelf);
			// Still down 179 frames after the blast and active two frames later, in line with the
			// 180-step timer the next test reads.
			Frames(178);
			Assert.False(car.isActive);
			Frames(2);
			Assert.True(car.isActive);
			Assert.Equal(100f, car.health);
			// respawn1 (point 4) is under 100 units away; respawn2 (point 10) is the first in range.
			Vector3 at = GameObject.Find("respawn2").transform.position + Vector3.up * 15;
			Assert.True(Vector3.Distance(at, car.tf.position) < 2, "at " + car.tf.position);
		}

		[Fact]
		public void Explode_ACarTypeNum0WithNoRigidbodyStillDiesAndRevives()
		{
			Flat(1, c =>
			{
				// The prefab is edited before it is placed, so AI1 is built as a car type 0 walker
				// without wheels.
				Car p = Scenes.CarPrefab(2).GetComponent<Car>();
				p.carTypeNum = 0;
				p.type = "walker";
				p.frontWheels = p.rearWheels = new Transform[0];
				Place(2, "AI1", false, new Vector3(10, 0.5f, 0), Quaternion.identity);
			});
			Car walker = GameObject.Find("AI1").GetComponent<Car>();
			Until("race");
			// No frame runs between the hit and the checks: the death takes effect inside
			// addHealth.
			walker.addHealth(-100);
			Assert.False(walker.isActive);
			Assert.Equal(180, (int)Private(walker, "cGotoCheckpoint"));   // the respawn timer
			Assert.Equal(1, Count("Explosion(Clone)"));
			// revive is called directly instead of waiting out the 180 steps.
			walker.revive();
			Assert.True(walker.isActive);
			Assert.Equal(100f, walker.health);
		}

		[Fact]
		public void Water_ACarFarUnderTakesWaterDamageAndSplashes()
		{
			Car car = Flat(1, c =>
			{
				GameObject water = new GameObject("Water");
				water.tag = "water";
				// Water at y 8 puts the car, resting near y 0, far below the surface.
				water.transform.position = new Vector3(0, 8, 0);
			});
			Until("race");
			Frames(1);
			// g.cam is the chase camera, which is under the water too.
			Assert.True(g.cam.isUnderwater);
			Assert.True(Played(car.gameObject, car.snd_Splash));
			Assert.Equal(1, Count("Splash(Clone)"));
			float before = car.health;
			Frames(50);
			Near(before - 29.5f, car.health, 0.2f);         // 30 a second, less the regen
			// 200 more frames, 4 s, take about 118 from the 70.5 left, so the car drowns.
			Frames(200);
			Assert.False(car.isActive);                      // drowned
		}

		[Fact]
		public void Upgrades_EachLevelAddsItsStepOncePerCar_ArmorFloorsAtHalf()
		{
			Car car = Flat(1, c => { Place(2, "AI1", false, new Vector3(20, 0.5f, 0), Quaternion.identity); });
			Car ai = GameObject.Find("AI1").GetComponent<Car>();
			Frames(1);
			// The positions map to top speed, gun damage, gun recharge, armor, health regen, turbo
			// power and turbo recharge, as the checks below read them.
			car.assignUpgrades(new[] { 1, 2, 3, 5, 2, 1, 3 });
			Assert.Equal(126f, car.topSpeed);
			// The first gear follows the new top speed: 30 x 126 / 120 = 31.5.
			Assert.Equal(31.5f, ((float[])Private(car, "gearSpeeds"))[0]);
			Assert.Equal(2f, car.gun.damageUpgrade);
			Assert.Equal(3f, car.gun.rechargeUpgrade);
			// Five armor levels at 0.035 each: 1 - 0.175 = 0.825.
			Near(0.825f, car.armorCoef);
			Assert.Equal(2f, car.healthRegenRate);
			Near(1.565f, car.turboThrottleCoef);
			// The base refill of 5 a second plus 2 a level: 5 + 3 x 2 = 11.
			Assert.Equal(11f, car.turboJuiceRechargeRate);
			// A second assignment on the same car is refused with a warning, and top speed stays
			// at 126.
			car.assignUpgrades(new[] { 5, 0, 0, 0, 0, 0, 0 });
			Assert.Equal(126f, car.topSpeed);
			Assert.True(Logged("WARNING: uAssigned!!!"));
			// Twenty armor levels would take the coefficient below 0.5, so the AI's armor stops
			// there.
			ai.assignUpgrades(new[] { 0, 0, 0, 20, 0, 0, 0 });
			Assert.Equal(0.5f, ai.armorCoef);
		}

		// ---- 17. chase camera ----

		[Fact]
		public void ChaseCamera_SitsElevenBehindFiveUp_FovWidensWithSpeed()
		{
			Car car = Flat();
			Until("race");
			Frames(50);
			Transform cam = Camera.main.transform;
			// After 50 frames the camera has settled 11 behind the car and 5 above it.
			Assert.True(Vector3.Distance(car.tf.position - car.tf.forward * 11 + Vector3.up * 5, cam.position) < 0.05f, "camera at " + cam.position);
			car.rb.velocity = car.tf.forward * 100;
			Frames(2);
			Near(73f, Camera.main.fieldOfView, 0.01f);    // 60 + 100 x 0.13
			// The camera's x scale follows the field of view over its base of 60.
			Near(73f / 60, cam.localScale.x);
		}

		[Fact]
		public void ChaseCamera_TheTruckIsFramedFartherAndHigher_AWreckPullsTheCameraBack()
		{
			// Prefab 6 is the truck, framed 17 behind and 6 up.
			Car car = Flat(6);
			Until("race");
			Frames(50);
			Transform cam = Camera.main.transform;
			Assert.True(Vector3.Distance(car.tf.position - car.tf.forward * 17 + Vector3.up * 6, cam.position) < 0.05f, "camera at " + cam.position);
			car.addHealth(-100);
			// 150 frames after the wreck the camera has pulled back to 68 behind and 48 up, still
			// aimed at the car.
			Frames(150);
			Assert.True(Vector3.Distance(car.tf.position - car.tf.forward * 68 + Vector3.up * 48, cam.position) < 0.5f, "camera at " + cam.position);
			Assert.True(Vector3.Dot(cam.forward, (car.tf.position - cam.position).normalized) > 0.999f, "looks at the wreck");
		}

		[Fact]
		public void Pan_ShowsCamPan1To3InTurnSixSecondsEach()
		{
			Game.multiplayerMode = "race";   // the mode is left to the test
			Scene(2, "Test", () => Basics(Vector3.zero));
			g.mode = "pan";
			Transform cam = Camera.main.transform;
			// After 150 frames the pan shows CamPan1; each view then holds 300 frames, 6 s, and
			// the fourth check shows the cycle starting over.
			Frames(150);
			foreach (int pan in new[] { 1, 2, 3, 1 })
			{
				Assert.Equal(GameObject.Find("CamPan" + pan).transform.position, cam.position);
				Frames(300);
			}
			Vector3 last = cam.position;
			// Leaving pan mode leaves the camera where it was.
			g.mode = "race";
			Frames(600);
			Assert.Equal(last, cam.position);   // the pan is over
		}

		[Fact]
		public void Finish_After110StepsTheCameraFliesAheadOfTheCar_LookingLevel()
		{
			// Car 3 with a finish box 30 ahead; set inside the box, the race ends within two
			// frames.
			Car car = Flat(3, c => Trigger("FinishBox", new Vector3(0, 1, 30), new Vector3(40, 10, 2)));
			Until("race");
			Put(car, new Vector3(0, 0.5f, 30));
			Frames(2);
			Assert.Equal("finish", g.mode);
			Transform cam = Camera.main.transform;
			// At 100 frames the camera still trails the car; by 300 it has flown more than 35
			// ahead.
			Frames(100);
			Assert.True(Vector3.Dot(cam.position - car.tf.position, car.tf.forward) < -5, "still behind");
			Frames(200);
			Assert.True(Vector3.Dot(cam.position - car.tf.position, car.tf.forward) > 35, "ahead");   // 3 x 14 for car 3
			Assert.Equal(0f, cam.localEulerAngles.x, 3);   // level, though it looks 1 below its height
		}

		[Fact]
		public void Underwater_FogClosesInAndTheWaterTurnsOver_BackAboveRestoresThem()
		{
			GameObject water = null;
			// No car here: only the camera is moved between water and air.
			Scene(2, "Test", () =>
			{
				Basics(Vector3.zero);
				water = new GameObject("Water");
				water.tag = "water";
			});
			Frames(1);
			Transform cam = Camera.main.transform;
			CarCam chase = cam.GetComponent<CarCam>();
			// The water object is at the origin, so the camera at y -3 is below it and at y 3
			// above it.
			cam.position = new Vector3(0, -3, 0);
			Frames(1);
			Assert.True(chase.isUnderwater);
			Assert.Equal(80f, RenderSettings.fogEndDistance);
			Assert.Equal(new Color(0.2f, 0.25f, 0.3f), RenderSettings.fogColor);
			// The water turns over, z 180, while the camera is under it.
			Assert.Equal(180f, water.transform.eulerAngles.z, 2);
			// The underwater state is also sent as a message; nothing in this scene receives it,
			// so the log shows the warning.
			Assert.True(Logged("SendMessage isUnderwater has no receiver!"));
			cam.position = new Vector3(0, 3, 0);
			Frames(1);
			Assert.False(chase.isUnderwater);
			Assert.Equal(300f, RenderSettings.fogEndDistance);
			Assert.Equal(Color.grey, RenderSettings.fogColor);
			Assert.Equal(Quaternion.identity, water.transform.rotation);
		}

		// ---- 18. guns and rockets ----

		/// <summary>Holds Z for that many frames; the times of the shots (muzzle blasts parented to the gun).</summary>
		// The shot times while Z (or, with mouse aim, the left button) is held for that many frames.
		static List<float> Shots(Car car, int frames, bool mouse = false)
		{
			List<float> times = new List<float>();
			// With mouse aim the left button is held until released below; otherwise Z is held for
			// exactly the counted frames.
			if (mouse) Engine.MouseButton(0, true); else Engine.HoldKey("z", frames);
			for (int i = 0; i < frames; i++)
			{
				int before = car.gun.transform.childCount;
				Frames(1);
				// A new child of the gun marks a shot, and Time.time gives its moment.
				if (car.gun.transform.childCount > before) times.Add(Time.time);
			}
			if (mouse) Engine.MouseButton(0, false);
			// Two frames after release so no held key or button carries into the next call.
			Frames(2);
			return times;
		}

		static Car Gunner(int fireRate, System.Action<Car> more = null)
		{
			Car car = Flat(1, more);
			// The fire rate counts sixtieths of a second: 30 is a shot every 0.5 s.
			car.gun_rocket_fireRate = fireRate;
			// Mouse aim off, so Z fires.
			g.mouseAimEnabled = false;
			return car;
		}

		[Fact]
		public void Gun_ZFiresARocketEveryHalfSecondAtFireRate30()
		{
			Car car = Gunner(30);
			Until("race");
			List<float> shots = Shots(car, 60);
			// 60 frames are 1.2 s: shots at 0, 0.5 and 1.0 s.
			Assert.Equal(3, shots.Count);
			Near(0.5f, shots[1] - shots[0], 0.005f);
			Rocket rocket = (Rocket)Object.FindObjectOfType(typeof(Rocket));
			Assert.Equal("Fire_Rocket(Clone)", car.gun.transform.GetChild(0).name);
			// The rocket leaves at speed 200 along the gun, which faces +z with the car.
			Near(200f, rocket.rigidbody.velocity.magnitude, 0.01f);
			Assert.True(rocket.rigidbody.velocity.z > 199, "flies along the gun");
			Assert.Equal(rocket.snd_Launch, rocket.GetComponent<AudioSource>().lastPlayed);
		}

		[Fact]
		public void Gun_WithMouseAimTheLeftButtonFiresTowardTheCursor()
		{
			Car car = Flat();
			car.gun_rocket_fireRate = 30;
			Until("race");
			// The cursor at the right edge, half way up, aims to the car's right.
			Engine.SetMouse(new Vector3(Screen.width, Screen.height / 2, 0));   // right edge, mid height
			Assert.Equal(2, Shots(car, 31, mouse: true).Count);   // at the press and half a second on
			Rocket rocket = (Rocket)Object.FindObjectOfType(typeof(Rocket));
			Assert.True(rocket.rigidbody.velocity.x > 0, "flies to the right of the car");
		}

		[Fact]
		public void FireRate_RechargeUpgradeTakesTwoTicksALevel_FlooredAt12()
		{
			Car car = Gunner(30);
			car.assignUpgrades(new[] { 0, 0, 3, 0, 0, 0, 0 });
			Until("race");
			List<float> shots = Shots(car, 30);
			Near(0.4f, shots[1] - shots[0], 0.005f);       // 30 - 3 x 2 = 24 sixtieths
			// Ten levels take 20 ticks: 30 - 20 = 10, below 12, so setType logs the warning and
			// the rate stays at 12.
			car.gun.assignGunRechargeUpgrade(10);
			car.gun.setType("rocket");
			Assert.True(Logged("WARNING: fireRate<12 !!!  ABORT! ...10"));
			shots = Shots(car, 40);
			Assert.InRange(shots[1] - shots[0], 0.199f, 0.221f);   // 12: ten steps of 1.2, or eleven when the float sum stays a hair above 0
		}

		[Fact]
		public void Cannon_FiresAShellThatFalls_AndTheTipRecoils()
		{
			Transform tip = null;
			Car car = Gunner(30, c =>
			{
				// Turret, Shaft, GunTip and FirePoint are built by hand for the cannon to aim and
				// recoil; GunTip rests at local z 2.
				Transform turret = Child(c.transform, "Turret", new Vector3(0, 1.5f, 0));
				tip = Child(Child(turret, "Shaft", Vector3.zero), "GunTip", new Vector3(0, 0, 2));
				Child(tip, "FirePoint", new Vector3(0, 0, 1));
			});
			car.gun.type = "cannon";
			Until("race");
			Engine.PressKey("z");
			// Waits up to five frames for the muzzle blast to appear on the gun.
			for (int i = 0; i < 5 && car.gun.transform.childCount == 0; i++) Frames(1);
			Assert.Equal("Fire_Cannon(Clone)", car.gun.transform.GetChild(0).name);
			Rocket shell = (Rocket)Object.FindObjectOfType(typeof(Rocket));
			Assert.True(shell.rigidbody.useGravity);
			Near(0.2f, tip.localPosition.z);               // pulled back to 0, then 10% of the way home
			// The next frame closes 10% of the 1.8 still left: 0.2 + 0.18 = 0.38.
			Frames(1);
			Near(0.38f, tip.localPosition.z);
		}

		[Fact]
		public void Cannon_WithoutATurretStillFiresItsShell()
		{
			// The same cannon with none of the turret parts: the shell is fired all the same.
			Car car = Gunner(30);
			car.gun.type = "cannon";
			Until("race");
			Engine.PressKey("z");
			for (int i = 0; i < 5 && car.gun.transform.childCount == 0; i++) Frames(1);
			Assert.Equal("Fire_Cannon(Clone)", car.gun.transform.GetChild(0).name);
			Assert.True(((Rocket)Object.FindObjectOfType(typeof(Rocket))).rigidbody.useGravity);
		}

		static Rocket Launch(Car from, Vector3 at)
		{
			// Fires the car's rocket prefab at a chosen point, bypassing the gun, so the distance
			// from the blast to each car is set exactly.
			Rocket rocket = ((GameObject)Object.Instantiate(from.gun.Rocket_motorwars, at, Quaternion.identity)).GetComponent<Rocket>();
			rocket.StartCoroutine(rocket.fire(from));
			return rocket;
		}

		static void Water(float y)
		{
			GameObject water = new GameObject("Water");
			water.tag = "water";
			water.transform.position = new Vector3(0, y, 0);
		}

		/// <summary>The player between two AI cars 30 units to each side, with water above them.</summary>
		Car CarsOverWater(out Car ai1, out Car ai2)
		{
			Car player = Flat(1, c =>
			{
				Place(2, "AI1", false, new Vector3(30, 0.5f, 0), Quaternion.identity);
				Place(3, "AI2", false, new Vector3(-30, 0.5f, 0), Quaternion.identity);
				// Water at y 3 puts all three cars under it.
				Water(3);
			});
			ai1 = GameObject.Find("AI1").GetComponent<Car>();
			ai2 = GameObject.Find("AI2").GetComponent<Car>();
			Frames(1);
			return player;
		}

		[Fact]
		public void Rocket_UnderWaterItBlows_CloserHurtsMore_ThePlayerTakesATenth()
		{
			Car player = CarsOverWater(out Car ai1, out Car ai2);
			// One unit from AI1, under water: the rocket blows before any frame runs.
			Rocket rocket = Launch(player, ai1.rb.position + new Vector3(1, 0, 0));
			Assert.Equal(1, Count("Detonator(Clone)"));
			Assert.Equal(2, Count("Splash(Clone)"));
			Near(100 - 5 - 1 * 4, ai1.health);               // -5 - (2 - 1) x dmgCoef 4
			Launch(player, ai2.rb.position + new Vector3(0, 0, 3));
			Near(100 - 5 + 1 * 4, ai2.health);               // -5 - (2 - 3) x 4
			Launch(ai1, player.rb.position + new Vector3(0, 0, 1.5f));
			Near(100 - 0.7f, player.health);                 // a tenth of -5 - (2 - 1.5) x 4
			Launch(player, ai1.rb.position + new Vector3(0, 0, 10));
			Near(100 - 5 - 1 * 4, ai1.health);               // -5 - (2 - 10) x 4 is above 0: no healing
			Frames(1);
			// One frame after the blast the rocket is hidden.
			Assert.False(rocket.renderer.enabled);
		}

		[Fact]
		public void Rocket_OnlineBlastFallsOffPastFour_SparesTeammatesAndTheNewlyRespawned()
		{
			Car player = CarsOverWater(out Car ai1, out Car ai2);
			Game.multiplayerMode = "race";   // damage goes out through NetCar.doDamage
			Launch(player, ai1.rb.position + new Vector3(8, 0, 0));
			Near(2f, ai1.damageICaused);                     // -4 / (8 x 0.25)
			player.gun.damageUpgrade = 2;
			Launch(player, ai1.rb.position + new Vector3(3, 0, 0));
			Near(2f + 5f, ai1.damageICaused);                // -(4 + 2 x 0.5) within 4 units
			// On one team the blast does nothing: the total stays at 7.
			player.teamName = ai1.teamName = "blue";
			Launch(player, ai1.rb.position + new Vector3(3, 0, 0));
			Near(7f, ai1.damageICaused);
			// Killed 5 seconds ago counts as newly respawned: no damage, and the screen says so.
			ai2.secsSinceKilled = 5;
			Launch(player, ai2.rb.position + new Vector3(3, 0, 0));
			Assert.Equal(0f, ai2.damageICaused);
			Frames(1);
			Assert.True(Shows("(Spawn Protected)"));
		}

		[Fact]
		public void Rocket_LocksOnToAnEnemyItPasses_AndBlowsAsItMovesAway()
		{
			Car player = Flat(1, c => Place(2, "AI1", false, new Vector3(0, 0.5f, 40), Quaternion.identity));
			Car ai = GameObject.Find("AI1").GetComponent<Car>();
			Frames(1);
			// Launched 6 short of AI1 and 1.5 to its side; at 10 a second it reaches z 40 after 30
			// frames without blowing, and blows between z 40 and 43 as it moves off the car.
			Rocket rocket = Launch(player, new Vector3(1.5f, 1.4f, 34));
			rocket.rigidbody.velocity = new Vector3(0, 0, 10);
			Frames(30);
			Assert.Equal(0, Count("Detonator(Clone)"));
			Frames(40);
			Assert.Equal(1, Count("Detonator(Clone)"));
			Assert.True(rocket.transform.position.z > 40 && rocket.transform.position.z < 43, "blew at " + rocket.transform.position);
			Assert.True(ai.health < 100, "health " + ai.health);
		}

		// ---- 19. crush damage ----

		static Car Rammer(System.Action<Car> more)
		{
			Car car = Flat(1, c =>
			{
				// AI1 stands 8 units straight ahead of the player.
				Place(2, "AI1", false, new Vector3(0, 0.5f, 8), Quaternion.identity);
				Zone(c.transform);
				if (more != null) more(c);
			});
			car.teamName = "blue";   // crushing needs two teams
			GameObject.Find("AI1").GetComponent<Car>().teamName = "red";
			g.paused = true;   // the cars' own scripts stand still; the bodies keep their speed
			Frames(1);
			return car;
		}

		static void Zone(Transform car)
		{
			// A 2 x 1 x 1 trigger that becomes the crush zone once set on the car.
			GameObject zone = Trigger("DmgZone", Vector3.zero, new Vector3(2, 1, 1));
			// Parented first, then given its local position, 2.5 ahead and 1.4 up, so the zone
			// rides on the car.
			zone.transform.parent = car;
			zone.transform.localPosition = new Vector3(0, 1.4f, 2.5f);
			zone.AddComponent<CarDmgZone>();
		}

		[Fact]
		public void CrushZone_RammingAtSpeed5ShowsCrush6()
		{
			Car car = Rammer(null);
			// With scripts paused, only this body speed carries the car into AI1.
			car.rb.velocity = new Vector3(0, 0, 5);
			Frames(40);
			Assert.True(Shows("CRUSH  6 !"));
			Near(0.45f, GameObject.Find("AI1").GetComponent<Car>().damageICaused, 1e-4f);
		}

		[Fact]
		public void CrushZone_SparesTeammatesAndTheNewlyRespawned_OtherCarsZonesAreOff()
		{
			Car car = Rammer(c => Zone(GameObject.Find("AI1").transform));
			Car ai = GameObject.Find("AI1").GetComponent<Car>();
			// The zone placed on AI1 is switched off: only the player's zone crushes.
			Assert.False(ai.transform.Find("DmgZone").GetComponent<Collider>().enabled);
			ai.secsSinceKilled = 5;
			car.rb.velocity = new Vector3(0, 0, 5);
			Frames(40);
			Assert.True(Logged("No Damage during SPAWN!"));
			ai.secsSinceKilled = 100;
			ai.teamName = car.teamName;
			// Put back at the start and given a frame before ramming again.
			Put(car, new Vector3(0, 0.5f, 0));
			Frames(1);
			car.rb.velocity = new Vector3(0, 0, 5);
			Frames(40);
			Assert.False(Shows("CRUSH"));
			Assert.Equal(0f, ai.damageICaused);
		}

		// ---- 20. crash sound ----

		[Fact]
		public void CrashSound_FollowsImpactSpeedAndAngle_WithASpark()
		{
			Car car = Flat(1, c =>
			{
				GameObject wall = new GameObject("Wall");
				wall.transform.position = new Vector3(0, 2, 6);
				wall.AddComponent<BoxCollider>().size = new Vector3(40, 4, 0.5f);
			});
			g.paused = true;   // the car's own scripts stand still; the body keeps its speed
			Frames(1);
			SoundController sound = car.GetComponent<SoundController>();
			System.Func<Vector3, float> hit = velocity =>
			{
				// Each hit starts from the same spot 6 short of the wall and clears every source's
				// last clip, so only this impact's crash sound is found.
				Put(car, new Vector3(0, 0.5f, 0));
				Frames(1);
				car.rb.velocity = velocity;
				foreach (AudioSource s in car.transform.GetComponents<AudioSource>()) s.lastPlayed = null;
				// Waits up to 10 frames for the crash clip; -1 means it never played.
				for (int i = 0; i < 10 && !Played(car.gameObject, sound.crashClip); i++) Frames(1);
				foreach (AudioSource s in car.transform.GetComponents<AudioSource>()) if (s.lastPlayed == sound.crashClip) return s.lastVolume;
				return -1;
			};
			Near(0.5f, hit(new Vector3(0, 0, 50)), 1e-3f);      // 1% a unit, head on
			// One spark effect per hit, gone within 60 frames.
			Assert.Equal(1, Count("Sparks(Clone)"));
			Frames(60);
			Assert.Equal(0, Count("Sparks(Clone)"));
			Near(0.45f, hit(new Vector3(40, 0, 30)), 1e-3f);    // 0.3 + |cos| 0.6 of it
			// 150 would give 1.5; the volume stops at 1.
			Near(1f, hit(new Vector3(0, 0, 150)), 1e-3f);       // capped
		}
	}
}
