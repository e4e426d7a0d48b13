// The start: does the engine's part (scenes, frame loop, input) for commands typed on stdin.
using System;
using UnityEngine;

static class Program
{
	static void Main(string[] args)
	{
		// Stands in for the scene's setting: network off, single player only.
		if (Array.IndexOf(args, "--offline") >= 0) Game.dbNetOff = true;

		Scenes.RegisterAll();
		Engine.LoadScene(Scenes.SplashIndex);
		Run(5);
		Console.WriteLine("Commands: frames N | key K | hold K N | aim OBJ | mouse B N | hover OBJ | click OBJ | leave OBJ | button TEXT | type FIELD TEXT | screen | quit");

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			int sp = line.IndexOf(' ');
			string cmd = sp < 0 ? line : line.Substring(0, sp);
			string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
			if (cmd == "quit") break;
			switch (cmd)
			{
				case "frames": Run(Number(rest, 1)); break;
				// A key goes down on the next frame and up on the one after: 2 frames. It is also the
				// GUI's key event of that frame (Return types '\n').
				case "key":
					KeyCode k = Engine.PressKey(rest);
					if (k != KeyCode.None) GUI.QueueKey(k, k == KeyCode.Return ? '\n' : rest.Length == 1 ? rest[0] : '\0');
					Run(2);
					break;
				// Held for N frames, then released: N + 1 frames.
				case "hold":
				{
					int n = rest.LastIndexOf(' ');
					int frames = Number(n < 0 ? "" : rest.Substring(n + 1), 1);
					Engine.HoldKey(n < 0 ? rest : rest.Substring(0, n), frames);
					Run(frames + 1);
					break;
				}
				// The mouse moves to where the main camera sees OBJ (it takes effect on the next frame).
				case "aim":
				{
					GameObject target = Named(rest);
					if (target == null) break;
					Vector3 p = Camera.main.WorldToScreenPoint(target.transform.position);
					Engine.SetMouse(p);
					Console.WriteLine("mouse at " + p + (p.z < 0 ? " (behind the camera)" : ""));
					break;
				}
				// Button B (0 left, 1 right) held for N frames, then released: N + 1 frames.
				case "mouse":
				{
					int n = rest.IndexOf(' ');
					int button = Number(n < 0 ? rest : rest.Substring(0, n), 0);
					Engine.MouseButton(button, true);
					Run(Number(n < 0 ? "" : rest.Substring(n + 1), 1));
					Engine.MouseButton(button, false);
					Run(1);
					break;
				}
				// Mouse events go at once; 2 frames let a started coroutine take its first steps.
				case "hover": Mouse(rest, Engine.Hover); break;
				case "click": Mouse(rest, Engine.Click); break;
				case "leave": Mouse(rest, Engine.Leave); break;
				// The next GUI pass takes the click; 3 frames.
				case "button":
					if (!OnScreen("button: " + rest)) { Console.WriteLine("no button '" + rest + "' on screen"); break; }
					GUI.QueueClick(rest);
					Run(3);
					break;
				// FIELD is one word or "quoted words" (a control name or the label before the field); 2 frames.
				case "type":
				{
					string field, text;
					if (rest.StartsWith("\""))
					{
						int q = rest.IndexOf('"', 1);
						field = q < 0 ? rest.Substring(1) : rest.Substring(1, q - 1);
						text = q < 0 ? "" : rest.Substring(q + 1).Trim();
					}
					else
					{
						int n = rest.IndexOf(' ');
						field = n < 0 ? rest : rest.Substring(0, n);
						text = n < 0 ? "" : rest.Substring(n + 1);
					}
					if (!OnScreen("field[" + field + "]")) { Console.WriteLine("no field '" + field + "' on screen"); break; }
					GUI.QueueText(field, text);
					Run(2);
					break;
				}
				case "screen": ShowScreen(); break;
				default: Console.WriteLine("unknown command: " + cmd); break;
			}
		}
	}

	// Frames at the engine's own pace (one fixed step of real time each), so web requests answer
	// in the frames they would.
	static void Run(int n)
	{
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		for (int i = 1; i <= n; i++)
		{
			Engine.RunFrames(1);
			int wait = (int)(i * Engine.FixedStep * 1000 - clock.ElapsedMilliseconds);
			if (wait > 0) System.Threading.Thread.Sleep(wait);
		}
	}

	// Whether the last GUI pass drew a line starting so (a click or text queued for a control that is
	// not there would wait for it).
	static bool OnScreen(string start)
	{
		foreach (string l in GUI.LastPass) if (l.StartsWith(start)) return true;
		return false;
	}

	static int Number(string s, int fallback)
	{
		int n;
		return int.TryParse(s, out n) && n > 0 ? n : fallback;
	}

	// The scene object of that name, or null after saying there is none.
	static GameObject Named(string name)
	{
		GameObject target = GameObject.Find(name);
		if (target == null) Console.WriteLine("no object named '" + name + "' in the scene");
		return target;
	}

	static void Mouse(string name, Action<GameObject> send)
	{
		GameObject target = Named(name);
		if (target == null) return;
		send(target);
		Run(2);
		if (target && target.renderer != null) Console.WriteLine(State(target.transform));
	}

	// A button as it looks: its texture, colour, lock child and the last sound it played.
	static string State(Transform t)
	{
		Material m = t.renderer.sharedMaterial;
		Transform lk = t.Find("lock");
		return "button: " + t.name + " texture=" + (m.mainTexture != null ? m.mainTexture.name : "none") + " color=" + m.color
			+ (lk != null ? " lock=" + (lk.gameObject.activeSelf ? "shown" : "hidden") : "")
			+ (t.audio != null && t.audio.lastPlayed != null ? " last sound=" + t.audio.lastPlayed.name : "");
	}

	// What the player would see: the level, the GUI pass, and the state of what is only drawn or heard.
	static void ShowScreen()
	{
		Console.WriteLine("level: " + Application.loadedLevel + " \"" + Application.loadedLevelName + "\"");
		Console.WriteLine("login: " + (phpLogin.logged ? "logged in as '" + PhotonNetwork.playerName + "', level " + phpLogin.curLevel + ", xp " + phpLogin.honorPoints : "not logged in")
			+ "; room: " + (PhotonNetwork.room != null ? PhotonNetwork.room.name : "none"));
		Console.WriteLine("audio: pause=" + AudioListener.pause + " volume=" + AudioListener.volume);
		Camera main = Camera.main;
		if (main != null) Console.WriteLine("camera: pos=" + main.transform.position + " fov=" + main.fieldOfView.ToString("0.0"));
		Game g = (Game)UnityEngine.Object.FindObjectOfType(typeof(Game));
		if (g != null)
		{
			Console.WriteLine("game: mode=" + g.mode + " clock='" + g.clockTxt.text + "' elapsed=" + g.elapsedTime.ToString("0.00") + " unlockLevel=" + PlayerPrefs.GetInt("unlockLevel"));
			foreach (Car c in UnityEngine.Object.FindObjectsOfType(typeof(Car)))
				Console.WriteLine("car: " + c.name + (c == g.player ? " (player)" : "") + " '" + c.nickname + "' speed=" + c.rigidbody.velocity.magnitude.ToString("0.0")
					+ " health=" + c.health.ToString("0") + " path=" + c.pCurPathNum + " rank=" + c.rankWon + " pos=" + c.transform.position);
			Stoplight s = (Stoplight)UnityEngine.Object.FindObjectOfType(typeof(Stoplight));
			if (s != null) Console.WriteLine("stoplight: " + s.lightState + (s.isFlagGirlActive ? " (flag girl up)" : ""));
			if (g.finishBox != null) Console.WriteLine("finish effects: " + (g.finishBox.ps1.activeSelf ? "on" : "off") + (g.finishBox.audio.lastPlayed != null ? ", played " + g.finishBox.audio.lastPlayed.name : ""));
		}
		GameObject panel = GameObject.Find("Buttons");
		if (panel != null)
			for (int i = 0; i < panel.transform.childCount; i++) Console.WriteLine(State(panel.transform.GetChild(i)));
		GameObject prog = GameObject.Find("progText");
		if (prog != null) Console.WriteLine("progText: " + prog.guiText.text);
		Console.WriteLine("-- GUI --");
		Console.WriteLine(GUI.ScreenText());
		Console.WriteLine("---------");
	}
}
