/*
 * Checks small scene components one at a time: each test builds a one-scene world with a few
 * objects, runs engine frames and checks velocities, active flags, orientation or a static timer.
 * Body gives rigidbodies with gravity off, so only the component's forces show. Near compares
 * floats within 1e-3 and vectors within 1e-4. Frame counts are placed on either side of each
 * component's delay, at 0.02 s per fixed step.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace GameTests
{
	/// <summary>Small components (jobs 28-35), each on a few objects in a plain scene.</summary>
	public class SmallComponentTests : SceneTest
	{
		/// <summary>
		/// The build action runs while the scene loads, so locals assigned inside it are set once
		/// Build returns.
		/// </summary>
		static void Build(System.Action build) { Scene(1, "Test", build); }

		static void Near(float expected, float actual) { Assert.InRange(actual, expected - 1e-3f, expected + 1e-3f); }

		static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 1e-4f, "expected " + expected + ", got " + actual); }

		static Rigidbody Body(string name, Vector3 position, float mass = 1)
		{
			Rigidbody rb = Make(name).AddComponent<Rigidbody>();
			rb.transform.position = position;
			rb.mass = mass;
			// With gravity off, every change in velocity comes from the component under test.
			rb.useGravity = false;
			return rb;
		}

		[Fact]
		public void Buoyancy_Mass2HalfUnitUnder_Gets200UpAndKeeps80PercentOfItsFall()
		{
			Rigidbody rb = null;
			Build(() =>
			{
				// Half a unit below the water at y 0.
				rb = Body("Crate", new Vector3(0, -0.5f, 0), 2);
				rb.velocity = new Vector3(1, -1, 0);
				rb.gameObject.AddComponent<BuoyancySimple>().waterTrans = Make("Water").transform;
			});
			Frames(1);
			// Kept: -1 * 0.8 * 0.99; then 200 up on mass 2 for one 0.02 s step adds 2.
			Near(-0.792f + 2f, rb.velocity.y);
			// Only the damping applies sideways: 1 * 0.99.
			Near(0.99f, rb.velocity.x);
		}

		[Fact]
		public void Buoyancy_AboveTheWater_LeavesTheBodyAlone()
		{
			Rigidbody rb = null;
			Build(() =>
			{
				rb = Body("Crate", new Vector3(0, 0.5f, 0), 2);
				rb.velocity = new Vector3(1, -1, 0);
				rb.gameObject.AddComponent<BuoyancySimple>().waterTrans = Make("Water").transform;
			});
			Frames(1);
			// Above the water, the velocity stays exactly what it was.
			Near(new Vector3(1, -1, 0), rb.velocity);
		}

		[Fact]
		public void Buoyancy_WithoutWaterTransform_FloatsOnTheGameWater()
		{
			Rigidbody rb = null;
			Build(() =>
			{
				// There is no waterTrans, so the water tagged "water" at y 1 is found through the
				// Game; the body at 0.5 starts at rest, so only the 200 upward force acts, adding
				// 2.
				Make("Game").AddComponent<Game>();
				GameObject water = Make("Water");
				water.tag = "water";
				water.transform.position = new Vector3(0, 1, 0);
				rb = Body("Crate", new Vector3(0, 0.5f, 0), 2);
				rb.gameObject.AddComponent<BuoyancySimple>();
			});
			Frames(1);
			Near(2f, rb.velocity.y);
		}

		[Fact]
		public void Siny_Mass2_SwingsBetween0And20()
		{
			Rigidbody rb = null;
			Build(() => { rb = Body("Float", Vector3.zero, 2); rb.gameObject.AddComponent<siny>(); });
			List<float> forces = new List<float>();
			for (int i = 0; i < 100; i++)
			{
				float before = rb.velocity.y;
				Frames(1);
				// The force is recovered from the change in velocity: dv * mass / step.
				forces.Add((rb.velocity.y - before) * 2 / Engine.FixedStep);
			}
			Near(10 + Mathf.Sin(10) * 10, forces[0]);
			// Over 100 frames the force stays within 0 to 20 and comes close to both ends.
			Assert.All(forces, f => Assert.InRange(f, -1e-3f, 20.001f));
			Assert.Contains(forces, f => f < 1);
			Assert.Contains(forces, f => f > 19);
		}

		[Fact]
		public void Eject_PushesAndSpinsOnceAtStartWithGravityOn()
		{
			Rigidbody rb = null;
			Build(() =>
			{
				Eject e = Make("Shell").AddComponent<Eject>();
				rb = e.rigidbody;
				rb.useGravity = false;
				e.force = new Vector3(0, 100, 0);
				e.torque = new Vector3(0, 0, 5);
			});
			Frames(1);
			Assert.True(rb.useGravity);
			// 100 on mass 1 for 0.02 s adds 2, minus one step of gravity, 9.81 * 0.02.
			Near(2f - 9.81f * 0.02f, rb.velocity.y);
			Assert.True(rb.angularVelocity.z > 0.09f);
			Frames(1);
			// The second frame adds only gravity, which shows the push was applied once.
			Near(2f - 2 * 9.81f * 0.02f, rb.velocity.y);
		}

		[Fact]
		public void DelayedDeactivation_SwitchesItsObjectOffAfterTheDelay()
		{
			GameObject go = null;
			Build(() => { go = Make("Flash"); go.AddComponent<DelayedDeactivation>().delay = 1; });
			// 45 frames is 0.9 s and 55 frames is 1.1 s, which brackets the 1 s delay.
			Frames(45);
			Assert.True(go.activeSelf);
			Frames(10);
			Assert.False(go.activeSelf);
		}

		[Fact]
		public void TheGreatActivator_SwitchesTargetsOnAfterTheDelay()
		{
			GameObject a = null, b = null;
			Build(() =>
			{
				a = Make("A");
				b = Make("B");
				a.SetActive(false);
				b.SetActive(false);
				Make("Activator").AddComponent<TheGreatActivator>().targets = new[] { a, b };
			});
			// Both stay off at 2.4 s and are on by 2.6 s, so the default delay falls between the
			// two.
			Frames(120);
			Assert.False(a.activeSelf || b.activeSelf);
			Frames(10);
			Assert.True(a.activeSelf && b.activeSelf);
		}

		// A trigger at the origin and a body tagged `tag` already inside it.
		static void TriggerScene(string tag, GameObject[] activate, GameObject[] disable)
		{
			GameObject t = Make("Trigger");
			// The trigger and the body overlap at the origin, so the enter event fires on the
			// first frame.
			t.AddComponent<BoxCollider>().isTrigger = true;
			EnableDisableTrigger edt = t.AddComponent<EnableDisableTrigger>();
			edt.activateObjs = activate;
			edt.disableObjs = disable;
			Rigidbody rb = Body("Visitor", Vector3.zero);
			rb.gameObject.tag = tag;
			rb.gameObject.AddComponent<BoxCollider>();
		}

		[Theory]
		[InlineData("Player", true)]
		[InlineData("enemy", false)]
		public void EnableDisableTrigger_OnlyThePlayerSwitchesTheLists(string tag, bool switched)
		{
			GameObject on = null, off = null;
			Build(() =>
			{
				on = Make("On");
				on.SetActive(false);
				off = Make("Off");
				TriggerScene(tag, new[] { on }, new[] { off });
			});
			Frames(1);
			// Only a body tagged Player applies the lists; an enemy leaves both objects as they
			// were.
			Assert.Equal(switched, on.activeSelf);
			Assert.Equal(!switched, off.activeSelf);
		}

		[Fact]
		public void EnableDisableTrigger_ListWithEmptyFirstEntryIsSkipped()
		{
			GameObject on = null, off = null;
			Build(() =>
			{
				on = Make("On");
				on.SetActive(false);
				off = Make("Off");
				TriggerScene("Player", new GameObject[] { null, on }, new[] { off });
			});
			Frames(1);
			// With a null first entry the activate list is skipped, while the disable list still
			// switches its object off.
			Assert.False(on.activeSelf);
			Assert.False(off.activeSelf);
		}

		[Fact]
		public void GlowPlane_FacesTheCameraEveryFrame()
		{
			Transform cam = null, plane = null;
			Build(() =>
			{
				cam = Make("Main Camera").transform;
				// The camera is found through the MainCamera tag.
				cam.gameObject.tag = "MainCamera";
				cam.gameObject.AddComponent<Camera>();
				cam.position = new Vector3(0, 0, -10);
				cam.rotation = Quaternion.Euler(new Vector3(20, 90, 0));
				plane = Make("Glow").transform;
				plane.gameObject.AddComponent<GlowPlaneOrient>();
				Make("Quad", plane).AddComponent<MeshRenderer>();
			});
			Frames(1);
			// The plane's forward points back at the camera and it shares the camera's up, and the
			// child quad's alpha is set to 0.
			Near(-cam.forward, plane.forward);
			Near(cam.up, plane.up);
			Assert.Equal(0f, plane.GetChild(0).renderer.material.color.a);

			cam.rotation = Quaternion.Euler(new Vector3(0, -45, 10));
			Frames(1);
			// Turning the camera again is followed on the very next frame.
			Near(-cam.forward, plane.forward);
		}

		[Fact]
		public void GlassManager_ResetsTheAudioCooldownOnLoadAndCountsItDown()
		{
			// Loading the scene resets the cooldown from 5; after 50 frames (1 s) it has counted
			// down to -1.
			GlassManager.timeToPlayAudio = 5;
			Build(() => Make("Glass").AddComponent<GlassManager>());
			Frames(50);
			Near(-1f, GlassManager.timeToPlayAudio);
		}
	}
}
