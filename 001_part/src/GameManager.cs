using UnityEngine;
using System.Collections;

/// <summary>
/// Room layer on the "Photon" object: starts the game once the room is joined, keeps the room and
/// player custom properties, leaves the room back to "Splash", shows the kill XP popup and awards
/// the race's honor points. The race rules live in the subclass (GameManagerRace).
/// </summary>
public class GameManager : MonoBehaviour {

	[HideInInspector] public Game g;
	[HideInInspector] public GameObject photon;
	[HideInInspector] public ChatBraretia chat;
	[HideInInspector] public string levelName;
	[HideInInspector] public Texture bgResults;
	[HideInInspector] public Hashtable myProps;

	// Car prefabs by name (they must be in Resources for PhotonNetwork.Instantiate).
	public GameObject[] playerPrefabs;
	[HideInInspector] public Car car;

	[HideInInspector] public Car[] sortedPlayerList;
	[HideInInspector] public Hashtable[] sortedPlayerListResults;

	// Seconds without activity before the 10 second logout warning starts.
	public float inactivityLogout=120;
	[HideInInspector] public int logoutCountdown;
	[HideInInspector] public int prevLogoutCountdown;

	public GUISkin customSkin;
	[HideInInspector] public float cGUIframeTime;

	// Seconds the "+N xp" popup stays up; cInformKillTexture counts them down.
	public float informKillTextureSecs=3;
	[HideInInspector] public float cInformKillTexture;
	[HideInInspector] public int curInformKillTextureXP;

	public Color clr_brightBlue=new Color(.4F,.8F,1F);
	public Color clr_brightBlue2=new Color(.6F,.9F,1F);

	[HideInInspector] public float cDisplayPlayers;
	// Starts above any race time, so the first finisher's time is never adjusted.
	[HideInInspector] public double prevRankTime=999999;


	// Set-up is here and not in Start: GameManagerRace declares its own Start, Update and OnGUI.
	void Awake() {
		g = FindObjectOfType(typeof(Game)) as Game;
		photon = gameObject;
		chat = GetComponent<ChatBraretia>();
		levelName = Application.loadedLevelName;
	}


	// Photon callbacks (sent as messages). OnCreatedRoom is not used: the host also gets
	// OnJoinedRoom, and the game must start only once.
	void OnJoinedRoom() {
		print("GameManager:OnJoinedRoom");
		StartGame();
	}

	void OnPhotonJoinRoomFailed() {
		print("GameManager:OnPhotonJoinRoomFailed - back to Splash");
		Application.LoadLevel("Splash");
	}

	void OnLeftRoom() {
		print("GameManager:OnLeftRoom - back to Splash");
		Application.LoadLevel("Splash");
	}


	public virtual void StartGame() {
	}

	public virtual void startBots() {
	}

	public virtual void finish() {
	}

	public virtual IEnumerator refreshSortThePlayerList() {
		yield break;
	}

	public virtual int getMyRankPointsEarned(int rankWon) {
		return 0;
	}

	public virtual void sortThePlayerList() {
	}


	public void startLeaveRoom() {
		StartCoroutine(LeaveRoom());
	}

	/// <summary>
	/// Leaves the room; OnLeftRoom then loads "Splash". Outside a room it loads "Splash" at once.
	/// </summary>
	public IEnumerator LeaveRoom() {
		if (PhotonNetwork.room!=null) {
			PhotonNetwork.LeaveRoom();
		} else {
			Application.LoadLevel("Splash");
		}
		yield break;
	}


	public void setMyRoomProp(string key, object val) {
		PhotonNetwork.room.customProperties[key]=val;
		PhotonNetwork.room.SetCustomProperties(PhotonNetwork.room.customProperties);
	}

	public void setMyCustomProp(string key, object val) {
		Hashtable props=new Hashtable();
		props[key]=val;
		PhotonNetwork.player.SetCustomProperties(props);
	}

	/// <summary>
	/// Puts this race's or battle's player properties back to their StartGame values.
	/// </summary>
	public void resetMyProps() {
		Hashtable props=new Hashtable();
		props["xpEarned"]="0";
		props["killsWon"]="0";
		props["rankWon"]="999";
		props["rankWonElapsedTime"]="0";
		props["flagsWon"]="0";
		PhotonNetwork.player.SetCustomProperties(props);
	}


	/// <summary>
	/// Shows "+xp" for informKillTextureSecs; GameManagerRace.OnGUI draws and counts it down.
	/// </summary>
	public void informKillTexture(int xp, string kind) {
		print("informKillTexture: +"+xp+"xp ("+kind+")");
		curInformKillTextureXP=xp;
		cInformKillTexture=informKillTextureSecs;
	}


	/// <summary>
	/// Battle clock: g.elapsedTime follows network time from g.startTime until the room is left or
	/// the clock is started again with a new g.startTime.
	/// </summary>
	public void startClock() {
		print("startClock: startTime="+g.startTime);
		StartCoroutine(runClock(g.startTime));
	}

	IEnumerator runClock(double startTime) {
		while (PhotonNetwork.room!=null && g.startTime==startTime) {
			g.elapsedTime=PhotonNetwork.time-startTime;
			yield return null;
		}
	}


	/// <summary>
	/// Awards this race's honor points once: XP earned plus the rank points. The server adds them
	/// to the stored total and answers the new total.
	/// </summary>
	public void addMyHonorPoints() {
		Car me=g.player;
		if (me.addedMyHonorPoints) return;
		me.addedMyHonorPoints=true;

		int points=me.xpEarned+getMyRankPointsEarned(me.rankWon);
		print("addMyHonorPoints: "+me.xpEarned+" xp + rank points = "+points);
		StartCoroutine(postHonorPoints(points));
	}

	IEnumerator postHonorPoints(int points) {
		WWWForm form=new WWWForm();
		form.AddField("hash", phpLogin.hash);
		form.AddField("login", phpLogin.formLogin);
		form.AddField("honorPoints", ""+points);
		WWW www=new WWW(phpLogin.URL_playerUpdate, form);
		while (!www.isDone && www.error==null) {
			yield return null;
		}
		int total;
		if (www.error==null && int.TryParse(www.text, out total)) {
			phpLogin.honorPoints=total;
		} else {
			print("addMyHonorPoints: playerUpdate failed: "+www.error+":"+www.text);
		}
		www.Dispose();
		print("honorPoints="+phpLogin.honorPoints);
		phpLogin.updateXPstats();
	}

}
