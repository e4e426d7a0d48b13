// The scenes as the engine would load them, built in code: the objects, names, tags, prefabs and
// inspector values the scripts look up. Missing art is a blank texture, material or sound.
using UnityEngine;

/// <summary>
/// Scene builders and prefab makers share one pattern: each prefab maker first asks Resources for
/// its name and returns what it finds, so a prefab is built and filled once and later calls reuse
/// it.
/// </summary>
public static class Scenes
{
	public const int SplashIndex = 0;
	/// <summary>
	/// Computed on each read, so RegisterAll registers the track under whatever Game.offsetLevelNum
	/// holds at that moment; for example, an offset of 0 gives index 1 and an offset of 2 gives
	/// index 3.
	/// </summary>
	public static int MedievalIndex { get { return 1 + Game.offsetLevelNum; } }
	/// <summary>
	/// Sets both how many car prefabs are registered and the length of
	/// GameManagerRace.playerPrefabs, which holds Car1 to Car6.
	/// </summary>
	public const int CarCount = 6;

	/// <summary>Registers "Splash" (0), "Medieval" (1 + Game.offsetLevelNum) and the prefabs in Resources.</summary>
	public static void RegisterAll()
	{
		Engine.RegisterScene(SplashIndex, "Splash", BuildSplash);
		Engine.RegisterScene(MedievalIndex, "Medieval", BuildMedieval);
		// Builds every car prefab up front, so Resources already holds "Car1" to "Car6" before any
		// scene loads one by name.
		for (int i = 1; i <= CarCount; i++) CarPrefab(i);
		Resources.Register("darkWindow", Tex("darkWindow"));
	}

	// ---- scene 0 ----

	public static void BuildSplash()
	{
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<Preload>();
		cam.AddComponent<MainMenu>();
		// The loading image hangs off the camera, 3 units in front of it and 2 to the left, so it
		// moves with the camera.
		GameObject loading = Child(cam, "LoadingImg", new Vector3(-2, 0, 3));
		Look(loading, "LoadingImg");

		new GameObject("progText").AddComponent<GUIText>();

		GameObject panel = new GameObject("Buttons");
		panel.transform.position = new Vector3(0, 0, 5);

		// Button rows are 0.6 units apart going down from the panel at y 0: NewGame (row 0) sits
		// at y 0, Continue (row 1) at -0.6, and Mute (row 8) at -4.8.
		splash_btn_NewGame newGame = Button<splash_btn_NewGame>(panel, "NewGame", 0);
		newGame.btnTexture = Tex("btn_NewGame");
		newGame.btnTextureOV = Tex("btn_NewGame_OV");
		newGame.soundhover = Clip("hover");
		newGame.beep = Clip("beep");

		splash_btn_Continue cont = Button<splash_btn_Continue>(panel, "Continue", 1);
		cont.btnTexture = Tex("btn_Continue");
		cont.btnTextureOV = Tex("btn_Continue_OV");
		cont.snd_Hover = Clip("hover");
		cont.snd_MouseUp = Clip("beep");

		for (int n = 1; n <= 3; n++)
		{
			// Level n takes row 1 + n, so Level1 to Level3 fill rows 2 to 4 (y -1.2 to -2.4),
			// between Continue (row 1) and FullVersion (row 5).
			level_btn level = Button<level_btn>(panel, "Level" + n, 1 + n);
			level.btnLevelNum = n;
			level.snd_Hover = Clip("hover");
			level.snd_MouseUp = Clip("beep");
			// The lock sits 0.1 nearer the camera than its button. The camera is at the origin
			// facing +z, so the lock covers the button.
			Look(Child(level.gameObject, "lock", new Vector3(0, 0, -0.1f)), "lock");
		}

		splash_btn_FullVersion full = Button<splash_btn_FullVersion>(panel, "FullVersion", 5);
		full.btnTexture = Tex("btn_FullVersion");
		full.soundhover = Clip("hover");
		full.beep = Clip("beep");

		splash_btn_QUIT quit = Button<splash_btn_QUIT>(panel, "Quit", 6);
		quit.btnTexture = Tex("btn_Quit");
		quit.soundhover = Clip("hover");
		quit.beep = Clip("beep");

		splash_btn_back back = Button<splash_btn_back>(panel, "Back", 7);
		back.btnTexture = Tex("btn_Back");
		back.soundhover = Clip("hover");
		back.beep = Clip("beep");

		splash_btn_mute mute = Button<splash_btn_mute>(panel, "Mute", 8);
		mute.btnTexture = Tex("sound_on");
		mute.btnTexture2 = Tex("sound_off");
		mute.soundhover = Clip("hover");
		mute.beep = Clip("beep");

		GameObject photon = new GameObject("Photon");
		photon.AddComponent<PhotonView>();
		photon.AddComponent<phpLogin>();
		// The chat background is 190 by 255, not Tex's default 128 by 32.
		photon.AddComponent<ChatBraretia>().bgImg = Tex("chatBg", 190, 255);
	}

	// ---- track 1 ----

	/// <summary>
	/// The "Medieval" track, laid out along Game's route (Paths): a flat ground under the start
	/// area, the grid at the first point, the FinishBox across the route a short drive ahead. In
	/// single player (Game.dbNetOff, the scene's setting) the player and three AI cars stand on the
	/// grid; online, GameManagerRace spawns them.
	/// </summary>
	public static void BuildMedieval()
	{
		Paths route = new Paths(1);
		Vector3 start = ((Point)route.points[0]).position;
		// Aims at route point 6, or at the last point when the route is shorter; with 4 points it
		// uses index 3.
		Vector3 ahead = ((Point)route.points[System.Math.Min(6, route.points.length - 1)]).position - start;
		// Dropping the height keeps heading level, so right is horizontal and the grid, lights and
		// camera pans sit on a flat plane.
		ahead.y = 0;
		ahead = ahead.normalized;
		Quaternion heading = Quaternion.LookRotation(ahead);
		Vector3 right = heading * Vector3.right;
		// Ground level for the grid and respawns: the ground box below has its top face here.
		float groundY = start.y - 2;

		Game game = new GameObject("Game").AddComponent<Game>();
		game.targetAim = Tex("targetAim", 32, 32);
		game.clockTxt = new GameObject("clock").AddComponent<GUIText>();

		GameObject ground = new GameObject("Ground");
		// The box is 10 tall and centred at start.y - 7, so its top is at start.y - 2 (groundY).
		// It extends 300 units each way from a point 100 ahead of the start.
		ground.transform.position = start + ahead * 100 + new Vector3(0, -5 - 2, 0);
		ground.AddComponent<BoxCollider>().size = new Vector3(600, 10, 600);
		Look(ground, "Ground");

		GameObject finish = new GameObject("FinishBox");
		// Centred 10 above the start and 30 tall, the trigger reaches from start.y - 5 to start.y
		// + 25, so it passes through the ground's top.
		finish.transform.position = start + ahead * 75 + new Vector3(0, 10, 0);
		// Example: with ahead (0.8, 0, 0.6), |x| is larger, so the box is 4 thick along x and 160
		// wide along z.
		BoxCollider line = finish.AddComponent<BoxCollider>();
		// As a trigger it does not stop cars driving through it.
		line.isTrigger = true;
		// Axis aligned, across the route's main axis (trigger bounds are axis aligned).
		line.size = Mathf.Abs(ahead.x) > Mathf.Abs(ahead.z) ? new Vector3(4, 30, 160) : new Vector3(160, 30, 4);
		finish.AddComponent<AudioSource>();
		FinishBox fb = finish.AddComponent<FinishBox>();
		fb.finishSnd = Clip("finish");
		fb.ps1 = Effect(finish, "ps1");
		fb.ps2 = Effect(finish, "ps2");
		fb.ps3 = Effect(finish, "ps3");
		fb.ps4 = Effect(finish, "ps4");
		fb.ps5 = Effect(finish, "ps5");

		GameObject lights = new GameObject("Stoplight");
		// The stoplight stands 20 ahead, 12 to the right and 4 up. Its three lights are stacked 1,
		// 2 and 3 units above it.
		lights.transform.position = start + ahead * 20 + right * 12 + new Vector3(0, 4, 0);
		lights.AddComponent<Stoplight>();
		for (int i = 1; i <= 3; i++) Child(lights, "light" + i, new Vector3(0, i, 0)).AddComponent<Light>();

		// CamPan i sits 30 * i - 60 to the right: -30, 0 and +30 for i = 1 to 3. It is 20 * i
		// ahead (20, 40, 60) and 15 up.
		for (int i = 1; i <= 3; i++)
			new GameObject("CamPan" + i).transform.position = start + right * (30 * i - 60) + ahead * (20 * i) + new Vector3(0, 15, 0);

		for (int i = 1; i <= 3; i++)
		{
			// Respawns use route points 0, 10 and 20, clamped to the last point (a 15-point route
			// gives 0, 10 and 14). Each is set 1 above groundY at the point's x and z.
			Vector3 p = ((Point)route.points[System.Math.Min(10 * (i - 1), route.points.length - 1)]).position;
			new GameObject("respawn" + i).transform.position = new Vector3(p.x, groundY + 1, p.z);
		}

		GameObject photon = new GameObject("Photon");
		photon.transform.position = start;
		photon.AddComponent<PhotonView>();
		photon.AddComponent<ChatBraretia>();
		// Only added online; single player never gets CheckMasterClient.
		if (!Game.dbNetOff) photon.AddComponent<CheckMasterClient>();
		GameManagerRace manager = photon.AddComponent<GameManagerRace>();
		manager.playerPrefabs = new GameObject[CarCount];
		// Slot i holds prefab Car(i + 1), so playerPrefabs[0] is Car1.
		for (int i = 0; i < CarCount; i++) manager.playerPrefabs[i] = CarPrefab(i + 1);
		manager.bgResultsRace = Tex("bgResultsRace", 600, 400);

		if (Game.dbNetOff)
		{
			// The grid is half a unit above the ground's top.
			Vector3 grid = new Vector3(start.x, groundY + 0.5f, start.z);
			PlaceCar(1, "PlayerCar", true, grid, heading);
			// AI i uses prefab 1 + i (Car2 to Car4), 6 ahead of the player. Odd i go left and even
			// i go right: AI1 at -8, AI2 at +8, AI3 at -16 along right.
			for (int i = 1; i <= 3; i++)
				PlaceCar(1 + i, "AI" + i, false, grid + right * (i % 2 == 1 ? -8 * ((i + 1) / 2) : 8 * (i / 2)) + ahead * 6, heading);
		}

		// The camera's scripts start after the cars' (the scene's script order): the player's car
		// moves the camera to itself, then CarCam's pan puts it at CamPan1.
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.transform.position = start + new Vector3(0, 10, 0) - ahead * 15;
		cam.AddComponent<Camera>();
		cam.AddComponent<CarCam>();
		cam.AddComponent<MainMenu>();
	}

	/// <summary>
	/// Builds the prefab first if needed. A non-player name gives nickname "AI " plus its text from
	/// the third character on ("AI1" gives "AI 1"), so such names need at least two characters.
	/// </summary>
	public static Car PlaceCar(int num, string name, bool isPlayer, Vector3 position, Quaternion rotation)
	{
		GameObject g = (GameObject)Object.Instantiate(CarPrefab(num), position, rotation);
		g.name = name;
		g.tag = isPlayer ? "Player" : "enemy";
		// The clone carries Car on its root, as CarPrefab puts it there.
		Car car = g.GetComponent<Car>();
		car.isPlayer = isPlayer;
		car.isEnemy = !isPlayer;
		car.nickname = isPlayer ? "Player" : "AI " + name.Substring(2);
		return car;
	}

	// ---- prefabs ----

	/// <summary>
	/// Car prefab number num (1..6), named "Car" + num and registered in Resources under that name;
	/// built once and then taken from Resources. The root carries the Rigidbody, Car, SoundController,
	/// CrashController, PhotonView and NetCar; the body collider sits on the "Body" child (Gun tags
	/// every collider of its car "ignoreAim", so the root keeps its own tag).
	/// </summary>
	public static GameObject CarPrefab(int num)
	{
		// A later call for the same number returns the registered object without adding parts
		// again.
		GameObject found = Resources.Load("Car" + num) as GameObject;
		if (found != null) return found;
		GameObject root = Engine.NewPrefab("Car" + num);
		Resources.Register(root.name, root);

		Rigidbody rb = root.AddComponent<Rigidbody>();
		rb.mass = 1000;

		GameObject body = Child(root, "Body", new Vector3(0, 0.9f, 0));
		body.AddComponent<BoxCollider>().size = new Vector3(2, 0.8f, 4);
		MeshRenderer paint = Look(body, "ColorMe_car" + num);
		// The proxy mesh is built with its renderer off, so it stays invisible.
		Look(Child(root, "proxyVis", Vector3.zero), "proxy").enabled = false;

		GameObject tag = Child(root, "Nametag", new Vector3(0, 2.5f, 0));
		tag.AddComponent<TextMesh>();
		tag.AddComponent<Nametag>();

		GameObject bar = Child(root, "HealthBar", new Vector3(0, 3, 0));
		Look(bar, "HealthBar");
		Look(Child(bar, "HealthGreen", Vector3.zero), "HealthGreen");
		Child(root, "HeadlightL", new Vector3(-0.7f, 0.8f, 2)).AddComponent<Light>();
		Child(root, "HeadlightR", new Vector3(0.7f, 0.8f, 2)).AddComponent<Light>();

		Transform[] wheels = new Transform[4];
		string[] names = { "WheelFL", "WheelFR", "WheelBL", "WheelBR" };
		for (int i = 0; i < 4; i++)
		{
			// Even indices are the left wheels (x -0.9) and the first two are the fronts (z +1.4).
			// This order must match names and the front and rear pairs taken below.
			GameObject w = Child(root, names[i], new Vector3(i % 2 == 0 ? -0.9f : 0.9f, 0, i < 2 ? 1.4f : -1.4f));
			Look(Child(w, "tire", Vector3.zero), "tire");
			wheels[i] = w.transform;
		}

		Gun gun = Child(root, "gun", new Vector3(0, 1.5f, 0.5f)).AddComponent<Gun>();
		// Rocket and cannon shots share the same prefab.
		gun.Rocket_motorwars = RocketPrefab();
		gun.Rocket_cannon = gun.Rocket_motorwars;
		gun.fireBlast_rocket = Asset("Fire_Rocket");
		gun.fireBlast_cannon = Asset("Fire_Cannon");

		Car car = root.AddComponent<Car>();
		car.carName = "Car" + num;
		car.carTypeNum = num;
		car.nickname = "Car" + num;
		car.frontWheels = new Transform[] { wheels[0], wheels[1] };
		car.rearWheels = new Transform[] { wheels[2], wheels[3] };
		car.WheelFL = wheels[0].gameObject;
		car.WheelFR = wheels[1].gameObject;
		car.WheelBL = wheels[2].gameObject;
		car.WheelBR = wheels[3].gameObject;
		car.colorRenderers = new MeshRenderer[] { paint };
		car.blastObjs = new GameObject[0];
		// One Skidmarks object serves street, dirt and snow alike.
		Meshtrail marks = Skidmarks();
		car.skidmarks_Street = marks;
		car.skidmarks_Dirt = marks;
		car.skidmarks_Snow = marks;
		car.fx_explode = Asset("Explosion");
		car.fx_spark = Asset("Sparks");
		car.fx_splash = Asset("Splash");
		car.BlastTire = BlastTire();
		car.snd_Splash = Clip("splash");
		car.snd_Explode = Clip("explode");
		car.snd_Jump = Clip("jump");
		car.snd_Boost = Clip("boost");
		car.snd_ThrustPowerdown = Clip("powerdown");
		car.snd_Ignition = Clip("ignition");

		SoundController sound = root.AddComponent<SoundController>();
		sound.engineClip = Clip("engine");
		sound.skidClip = Clip("skid");
		sound.crashClip = Clip("crash");
		root.AddComponent<CrashController>();
		root.AddComponent<PhotonView>();
		root.AddComponent<NetCar>();
		return root;
	}

	static GameObject RocketPrefab()
	{
		// Asset registers "Rocket_motorwars" in Resources, so this early return is what stops a
		// second call adding the rigidbody, collider and Rocket again. Skidmarks and BlastTire
		// rely on the same check.
		GameObject found = Resources.Load("Rocket_motorwars") as GameObject;
		if (found != null) return found;
		GameObject g = Asset("Rocket_motorwars");
		Rigidbody rb = g.AddComponent<Rigidbody>();
		// Gravity does not pull the rocket down.
		rb.useGravity = false;
		g.AddComponent<SphereCollider>().radius = 0.3f;
		g.AddComponent<Light>();
		Look(g, "rocket");
		Rocket r = g.AddComponent<Rocket>();
		r.detonator = Asset("Detonator");
		r.detonator_red = r.detonator;
		r.detonator_blue = r.detonator;
		r.smoketrail = Asset("Smoketrail");
		r.smoketrailHot = Asset("SmoketrailHot");
		r.smoketrailHot_red = r.smoketrailHot;
		r.smoketrailHot_blue = r.smoketrailHot;
		r.fx_splash = Asset("Splash");
		r.fx_splash2 = r.fx_splash;
		r.snd_Launch = Clip("launch");
		r.snd_Splash = Clip("splash");
		return g;
	}

	static Meshtrail Skidmarks()
	{
		GameObject found = Resources.Load("Skidmarks") as GameObject;
		// Later calls return the Meshtrail on the registered object.
		if (found != null) return found.GetComponent<Meshtrail>();
		GameObject g = Asset("Skidmarks");
		Meshtrail m = g.AddComponent<Meshtrail>();
		Child(g, "SkidSmoke", Vector3.zero).AddComponent<ParticleEmitter>();
		return m;
	}

	static Rigidbody BlastTire()
	{
		GameObject found = Resources.Load("BlastTire") as GameObject;
		if (found != null) return found.GetComponent<Rigidbody>();
		GameObject g = Asset("BlastTire");
		g.AddComponent<SphereCollider>();
		Look(g, "tire");
		// The Rigidbody returned is the one on the registered BlastTire object.
		return g.AddComponent<Rigidbody>();
	}

	// An effect prefab: an object with a particle emitter, kept in Resources under its name.
	static GameObject Asset(string name)
	{
		GameObject g = Resources.Load(name) as GameObject;
		if (g != null) return g;
		g = Engine.NewPrefab(name);
		g.AddComponent<ParticleEmitter>();
		Resources.Register(name, g);
		return g;
	}

	// ---- small parts ----

	static T Button<T>(GameObject panel, string name, int row) where T : MonoBehaviour
	{
		GameObject g = Child(panel, name, new Vector3(0, -0.6f * row, 0));
		g.AddComponent<BoxCollider>();
		Look(g, name);
		g.AddComponent<AudioSource>();
		return g.AddComponent<T>();
	}

	static GameObject Effect(GameObject parent, string name)
	{
		GameObject g = Child(parent, name, Vector3.zero);
		g.AddComponent<ParticleEmitter>();
		return g;
	}

	/// <summary>
	/// The identity local rotation makes each child face the way its parent does.
	/// </summary>
	public static GameObject Child(GameObject parent, string name, Vector3 localPosition)
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent.transform;
		g.transform.localPosition = localPosition;
		g.transform.localRotation = Quaternion.identity;
		return g;
	}

	/// <summary>
	/// The MeshFilter gets no mesh here. Each call makes a new Material, so no two objects share
	/// one.
	/// </summary>
	static MeshRenderer Look(GameObject g, string material)
	{
		g.AddComponent<MeshFilter>();
		MeshRenderer r = g.AddComponent<MeshRenderer>();
		r.sharedMaterial = new Material(material);
		return r;
	}

	/// <summary>
	/// A blank texture of the given size, 128 by 32 unless told otherwise, named for lookups.
	/// </summary>
	static Texture2D Tex(string name, int w = 128, int h = 32)
	{
		Texture2D t = new Texture2D(w, h);
		t.name = name;
		return t;
	}

	/// <summary>
	/// Each call makes a separate clip, even for the same name.
	/// </summary>
	static AudioClip Clip(string name) { return new AudioClip(name); }
}
