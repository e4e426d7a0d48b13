using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// The scene's game state (one per track scene): settings and progression tables, the race path,
/// the mode machine ("pan", "init", "countdown", "race", "finish", and the arena modes), the race
/// clock, the player and camera, the HUD messages and the team scores.
/// </summary>
public class Game : MonoBehaviour {

	public static string title = "Racing";
	public static string gameVersion = "1.0";
	public static string netVersion = "1";
	public static bool dbNetOff = false;
	/// <summary>
	/// "" is single player, "arena" a team battle, any other value an online race.
	/// </summary>
	public static string multiplayerMode = "";
	public static string arenaMode = "";
	public static Paths paths;
	public static int offsetLevelNum = 1;
	public static int chosenCarNum = 1;
	public static int maxPlayers = 8;
	public static int totalTimeRaceCountdown = 30;
	public static int rankCount = 0;
	public static int totalRacers = 0;
	public static float rankPointsCoef = 10;
	// Earned XP is shown as is.
	public static float xpCoef = 1;
	public static float flagWinBonusCoef = 100;
	public static int xpEarnedForKillingFlagHolder = 100;
	public static float playerOptimizeDist = 400;
	public static int maxDistToTrack = 200;
	public static int speedometerVers = 1;
	public static bool optionsMenuVisible = false;
	public static bool showMenu = false;
	// Chat words blanked out; "admin" keeps others from posing as the site admin.
	public static string badWords = "admin|moderator|idiot|stupid";
	public static string login = "";
	public static int curRank = 0;
	public static int curPlayerLevel = 0;
	public static int bucksPerLevel = 20;

	public const int totalUpgrades = 7;
	public const int kSpeed = 0;
	public const int kGunDamage = 1;
	public const int kGunRecharge = 2;
	public const int kShield = 3;
	public const int kShieldRecharge = 4;
	public const int kTurbo = 5;
	public const int kTurboRecharge = 6;

	// Built-in upgrade levels of cars 1, 2, 3 and 4, one column per upgrade slot; later cars have none.
	private static int[][] baseCarUpgrades = {
		new int[]{0,0,0,0,0,0,0},
		new int[]{1,0,0,0,0,1,0},
		new int[]{0,1,1,0,0,0,0},
		new int[]{0,0,0,1,1,0,0}
	};

	[HideInInspector] public Car player;
	[HideInInspector] public CarCam cam;
	[HideInInspector] public string mode = "init";
	[HideInInspector] public double elapsedTime;
	[HideInInspector] public double curTimeLeft;
	[HideInInspector] public double startTimeRaceCountdown;
	[HideInInspector] public double startTime;
	public GUIText clockTxt;
	[HideInInspector] public FinishBox finishBox;
	[HideInInspector] public GameObject water;
	public string groundType = "street";
	public int totalLaps = 1;
	[HideInInspector] public int unlockLevel;
	public float respawnDelay = 3;
	[HideInInspector] public bool paused = false;
	public bool isPlayLevel = true;
	public bool mouseAimEnabled = true;
	public Texture2D targetAim;
	public GameObject[] penetrableObjects = new GameObject[0];
	[HideInInspector] public int cframe;
	public bool dbFinish = false;
	[HideInInspector] public string lastInformMsg = "";
	[HideInInspector] public string winningTeam = "";
	[HideInInspector] public int teamBlueKills;
	[HideInInspector] public int teamRedKills;
	[HideInInspector] public int teamBlueFlags;
	[HideInInspector] public int teamRedFlags;

	private int trackNum;
	private int lap = 1;
	private struct InformMsg { public string text; public float end; public Color clr; }
	private List<InformMsg> informs = new List<InformMsg>();
	private string dmgTxt = "";
	private Vector3 dmgPos;
	private float dmgEnd;


	void Awake() {
		trackNum = Application.loadedLevel - offsetLevelNum;
		paths = new Paths(trackNum);
		unlockLevel = PlayerPrefs.GetInt("unlockLevel");

		cam = FindObjectOfType(typeof(CarCam)) as CarCam;
		finishBox = FindObjectOfType(typeof(FinishBox)) as FinishBox;
		water = GameObject.FindGameObjectWithTag("water");
		if (clockTxt == null) clockTxt = (GUIText)gameObject.AddComponent(typeof(GUIText));
		clockTxt.text = "";

		if (multiplayerMode == "") {
			// The player is known before any car updates; the intro pan runs until Start moves on.
			foreach (Car c in FindObjectsOfType(typeof(Car))) {
				if (c.gameObject.tag == "Player" || c.isPlayer) player = c;
			}
			mode = "pan";
		} else {
			// Cars idle until GameManagerRace starts the countdown.
			mode = "init";
		}
	}

	/// <summary>
	/// Single player: AI set-up, the intro pan, the stoplight countdown, then the race.
	/// </summary>
	IEnumerator Start() {
		if (multiplayerMode != "") yield break;

		GameObject[] enemies = GameObject.FindGameObjectsWithTag("enemy");
		for (int i = 0; i < enemies.Length; i++) {
			Car c = enemies[i].GetComponent<Car>();
			if (c != null) c.setID(i);
		}

		// The intro pan lasts through every CamPan view, each held 6 s by CarCam.
		yield return new WaitForSeconds(cam != null ? cam.totalPans * 6 : 5);

		StartCoroutine(setMode("countdown"));
		Stoplight stoplight = FindObjectOfType(typeof(Stoplight)) as Stoplight;
		if (stoplight != null) yield return StartCoroutine(stoplight.startCountdown());

		StartRace();
	}

	void Update() {
		cframe++;
		if (mode == "race" || mode == "finish") elapsedTime += Time.deltaTime;
		if (mode == "race") clockTxt.text = getClockTxt((float)elapsedTime, true);

		for (int i = informs.Count - 1; i >= 0; i--) {
			if (Time.time > informs[i].end) informs.RemoveAt(i);
		}
	}

	void OnGUI() {
		if (optionsMenuVisible) return;

		GUILayout.BeginArea(new Rect(Screen.width/2-200, 40, 400, 200));
		GUILayout.BeginVertical();
		for (int i = 0; i < informs.Count; i++) {
			GUI.color = informs[i].clr;
			GUILayout.Label(informs[i].text);
		}
		GUI.color = Color.white;
		GUILayout.EndVertical();
		GUILayout.EndArea();

		// The damage number sits roughly over the hit point, if that is in front of the camera.
		if (Time.time < dmgEnd && Camera.main != null) {
			Vector3 p = Camera.main.transform.InverseTransformPoint(dmgPos);
			if (p.z > 0) GUI.Label(new Rect(Screen.width/2+p.x/p.z*Screen.height, Screen.height/2-p.y/p.z*Screen.height, 80, 30), dmgTxt, GUI.skin.label);
		}

		if (!string.IsNullOrEmpty(clockTxt.text)) GUI.Label(new Rect(Screen.width-160, 10, 150, 30), clockTxt.text, GUI.skin.label);
		if (totalLaps > 1 && (mode == "race" || mode == "finish")) {
			GUI.Label(new Rect(Screen.width-160, 40, 150, 30), "Lap "+(lap > totalLaps ? totalLaps : lap)+"/"+totalLaps, GUI.skin.label);
		}
		if (multiplayerMode == "arena") {
			GUI.Label(new Rect(Screen.width-160, 70, 150, 60), "Red: "+teamRedFlags+" flags, "+teamRedKills+" kills\nBlue: "+teamBlueFlags+" flags, "+teamBlueKills+" kills", GUI.skin.label);
		}
	}


	/// <summary>
	/// Switches the mode. Online, the player's NetCar hears of every change (the master keeps it in
	/// the room) and, at the finish, claims its rank. Single player, the finish plays the finish-line
	/// effects and unlocks the next track.
	/// </summary>
	public IEnumerator setMode(string newMode) {
		if (mode == newMode) yield break;
		mode = newMode;

		if (multiplayerMode != "") {
			if (player != null) {
				player.gameObject.SendMessage("updateMode", newMode);
				if (newMode == "finish") player.gameObject.SendMessage("rankWon");
			}
		} else if (newMode == "finish") {
			if (finishBox != null) finishBox.finish();
			if (PlayerPrefs.GetInt("unlockLevel") < trackNum+1) PlayerPrefs.SetInt("unlockLevel", trackNum+1);
			inform("FINISHED! "+clockTxt.text, 5);
		}
	}

	/// <summary>
	/// "GO": the race clock starts from 0. A second call (the master's RPC after a client started
	/// itself) changes nothing.
	/// </summary>
	public void StartRace() {
		if (mode == "race" || mode == "finish") return;
		StartCoroutine(setMode("race"));
		rankCount = 0;
		totalRacers = FindObjectsOfType(typeof(Car)).Length;
		elapsedTime = 0;
	}

	public void setLap(int lapNum) {
		lap = lapNum;
	}


	public void inform(string msg, float secs = 3) {
		addInform(msg, secs, Color.white);
	}

	void addInform(string msg, float secs, Color clr) {
		lastInformMsg = msg;
		informs.Add(new InformMsg { text = msg, end = Time.time+secs, clr = clr });
		if (informs.Count > 4) informs.RemoveAt(0);
	}

	/// <summary>
	/// A coloured message; once it is gone the same text may be shown again.
	/// </summary>
	public IEnumerator inform(string msg, float secs, Color clr) {
		addInform(msg, secs, clr);
		yield return new WaitForSeconds(secs);
		if (lastInformMsg == msg) lastInformMsg = "";
	}

	public void informDmg(int dmg, Vector3 worldPos) {
		dmgTxt = ""+dmg;
		dmgPos = worldPos;
		dmgEnd = Time.time+1;
	}


	public Car getCarNamed(string nameID) {
		foreach (Car c in FindObjectsOfType(typeof(Car))) {
			if (c.nameID == nameID) return c;
		}
		return null;
	}

	public Car getCarByID(int photonPlayerID) {
		foreach (Car c in FindObjectsOfType(typeof(Car))) {
			PhotonView view = c.GetComponent<PhotonView>();
			if (view != null && view.owner != null && view.owner.ID == photonPlayerID) return c;
		}
		return null;
	}

	/// <summary>
	/// Every other car not on the player's team; with no team (races, single player) every other car.
	/// </summary>
	public UnityScript.Lang.Array getTeamEnemies() {
		UnityScript.Lang.Array enemies = new UnityScript.Lang.Array();
		foreach (Car c in FindObjectsOfType(typeof(Car))) {
			if (c == player) continue;
			if (player == null || c.isEnemy || player.teamName == "" || c.teamName != player.teamName) enemies.Push(c);
		}
		return enemies;
	}

	public Car getTeamFlagger(string team) {
		foreach (Car c in FindObjectsOfType(typeof(Car))) {
			if (c.teamName == team && c.flagAttached != null) return c;
		}
		return null;
	}

	public Transform getTopParent(Transform t) {
		return t.root;
	}


	public void updateTeamStats() {
		if (player != null) player.gameObject.SendMessage("updateTeamStats");
	}

	/// <summary>
	/// A flag was brought home: the event camera shows the winning base, every flag not parked at a
	/// base goes back to its place, and the next round starts a few seconds later.
	/// </summary>
	public void flagCaptured() {
		StartCoroutine(setMode("flagCaptured"));
		foreach (Flag f in FindObjectsOfType(typeof(Flag))) {
			if (f.attachedToBase) continue;
			f.reset();
		}
		Invoke("resetRound", 5);
	}

	/// <summary>
	/// Next round: all flags back, the player back at its spawn and revived, then battle again. After
	/// a finished battle the team scores and the battle clock start over too.
	/// </summary>
	public void resetRound() {
		foreach (Flag f in FindObjectsOfType(typeof(Flag))) f.reset();
		if (player != null) {
			if (mode == "resetBattle") {
				player.gameObject.SendMessage("resetBattleStats");
				player.gameObject.SendMessage("resetClock");
			}
			player.initPos();
			player.revive();
		}
		StartCoroutine(setMode("battle"));
	}

	/// <summary>
	/// Time is up: the team with more flags (then kills) wins, the camera shows its base, and the next
	/// round starts the new battle.
	/// </summary>
	public void resetBattle() {
		if (teamRedFlags != teamBlueFlags) winningTeam = teamRedFlags > teamBlueFlags ? "red" : "blue";
		else if (teamRedKills != teamBlueKills) winningTeam = teamRedKills > teamBlueKills ? "red" : "blue";
		StartCoroutine(setMode("resetBattle"));
		Invoke("resetRound", 8);
	}


	public static int calcLevel(int xp) {
		// Level 1 at 0 XP; level n+1 needs 50*n*(n+1) XP: 100, 300, 600, 1000, ...
		int level = 1;
		while (xp >= 50*level*(level+1)) level++;
		return level;
	}

	public static int calcXPNeededForNextLevel(int xp) {
		int level = calcLevel(xp);
		return 50*level*(level+1) - xp;
	}

	/// <summary>
	/// Bucks to raise an upgrade from level to level+1: 20, 40, 60, ...
	/// </summary>
	public static int costForUpgrade(int level) {
		return 20*(level+1);
	}

	public static int getBaseCarUpgrade(int carNum, int upgradeNum) {
		if (carNum < 1 || carNum > baseCarUpgrades.Length) return 0;
		return baseCarUpgrades[carNum-1][upgradeNum-1];
	}

	/// <summary>
	/// "0:27"; with fine, hundredths too: "1:23.45".
	/// </summary>
	public static string getClockTxt(float secs, bool fine = false) {
		if (secs < 0) secs = 0;
		if (fine) {
			int hundredths = Mathf.RoundToInt(secs*100);
			return (hundredths/6000)+":"+(hundredths/100%60).ToString("00")+"."+(hundredths%100).ToString("00");
		}
		int whole = Mathf.FloorToInt(secs);
		return (whole/60)+":"+(whole%60).ToString("00");
	}
}
