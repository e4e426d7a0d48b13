using UnityEngine;

/// <summary>
/// On the main camera. In "Splash", once logged in, it names a room to host or join and loads the
/// saved track, where GameManagerRace creates or joins that room. In any scene it toggles the
/// options menu.
/// </summary>
public class MainMenu : MonoBehaviour {

	// Room GameManagerRace creates (pIsHost) or joins; null sends the track scene back to Splash.
	public static string pRoomName=null;
	public static bool pIsHost=false;

	public string roomName="Room 1";
	public int width=220;


	void Awake() {
		// Back in the lobby no online mode is chosen yet, so the single player buttons play alone.
		if (Application.loadedLevelName=="Splash") Game.multiplayerMode="";
	}

	void OnGUI() {
		if (Application.loadedLevelName!="Splash" || !phpLogin.logged) return;

		GUILayout.BeginArea(new Rect(10,10,width,100));
		GUILayout.BeginVertical();
		GUILayout.BeginHorizontal();
		GUILayout.Label("Room name", GUILayout.Width(width/2));
		roomName=GUILayout.TextField(roomName, 24);
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("Host")) goToRoom(true);
		if (GUILayout.Button("Join")) goToRoom(false);
		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}

	void goToRoom(bool isHost) {
		if (roomName.Trim().Length==0) return;
		pRoomName=roomName.Trim();
		pIsHost=isHost;
		Game.multiplayerMode="race";

		// Same track as the Continue button: trackNum 0 means none was saved yet.
		int trackNum=PlayerPrefs.GetInt("trackNum");
		if (trackNum==0) trackNum=1;
		print("MainMenu: "+(isHost ? "host" : "join")+" room '"+pRoomName+"' on scene "+(trackNum+Game.offsetLevelNum));
		Application.LoadLevel(trackNum+Game.offsetLevelNum);
	}

	// Sent by the MENU button of GameManagerRace.
	public void toggleVisibleOptionMenu() {
		Game.optionsMenuVisible=!Game.optionsMenuVisible;
	}

}
