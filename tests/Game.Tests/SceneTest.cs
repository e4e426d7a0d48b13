using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GameTests
{
	/// <summary>
	/// Each test starts from an empty engine with its own prefs file and its log captured, builds the
	/// small scene it needs, and runs frames as the engine would.
	/// </summary>
	public abstract class SceneTest : IDisposable
	{
		protected readonly List<string> log = new List<string>();
		readonly string prefs = Path.GetTempFileName();

		protected SceneTest()
		{
			Engine.Reset();
			File.WriteAllText(prefs, "");
			Engine.PrefsPath = prefs;
			Engine.Log = log.Add;
			Game.multiplayerMode = "";
			Game.dbNetOff = false;
			Game.gameVersion = "1.0";
			MainMenu.pRoomName = null;
			MainMenu.pIsHost = false;
			phpLogin.logged = false;
		}

		public void Dispose()
		{
			Engine.Reset();
			Engine.Log = Console.WriteLine;
			File.Delete(prefs);
		}

		protected static void Frames(int n) { Engine.RunFrames(n); }

		protected bool Logged(string part) { return log.Exists(l => l.Contains(part)); }

		/// <summary>Registers a scene under that index and name and loads it, as the engine loads a level.</summary>
		protected static void Scene(int index, string name, System.Action build)
		{
			Engine.RegisterScene(index, name, build);
			Engine.LoadScene(index);
		}

		protected static GameObject Make(string name, Transform parent = null)
		{
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.parent = parent;
			return go;
		}
	}
}
