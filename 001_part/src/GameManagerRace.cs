/*
 * Runs the networked race mode on top of GameManager: Start hosts or joins the Photon room named
 * by the menu, StartGame spawns the local car in a lineup slot and shares the countdown start
 * time, and startRaceCountdown drives the clock and stoplight until it sends startRace to the
 * player car. Player stats travel as string custom properties on each PhotonPlayer.
 * sortThePlayerList reads them back into Car objects, orders the cars by rankWon and builds the
 * sortedPlayerListResults table that OnGUI draws on the finish screen. Update watches for
 * inactivity during the race and leaves the room when the grace period runs out.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
public class GameManagerRace : GameManager {


	public Texture bgResultsRace;
	public int bgResultsRace_Ypos;
	public int bgResultsRace_Xsep=60;
	public int bgResultsRace_Xpos=20;

	/// <summary>
	/// Cars found in the scene at the last sort, in ascending rankWon order; unranked cars carry
	/// 999 and fall to the end.
	/// </summary>
	private Car[] sortedPlayerList;
	public  GUIStyle activeStyle;
	/// <summary>
	/// Lowest whole second of countdown seen so far. It starts high so the first tick always lowers
	/// it, and only a drop triggers the room property write. OnGUI uses it to pick the countdown
	/// banner.
	/// </summary>
	private int raceCountdownSecondsLeft=999999;
	
	/// <summary>
	/// Sideways spacing in units between grid slots. With 3 players in the room, the local car is
	/// shifted 36 units to the right of the spawn point.
	/// </summary>
	private int lineUpDistSep=12;
	
	
	void Start() {
		g = FindObjectOfType(typeof(Game)) as Game;
		// With networking off, this manager destroys itself and nothing below runs.
		if (Game.dbNetOff) {
			Destroy(gameObject);
			return;
		}
		
		// Without a room name there is nothing to create or join, so the game returns to the
		// Splash scene unless it is already there.
		if (MainMenu.pRoomName==null) {
			print("WARNING: MainMenu.pRoomName is null!");
			if (Application.loadedLevelName!="Splash") {
				print("Load Splash!");
				Application.LoadLevel("Splash");
				return;
			}
		}
		// Points the shared results background at the race variant that OnGUI draws.
		bgResults=bgResultsRace;

		
		this.photon = GameObject.Find("Photon");
		this.chat=photon.GetComponent<ChatBraretia>();
		levelName=Application.loadedLevelName;

		// Scenes numbered below Game.offsetLevelNum get no room; only the references set above are
		// kept.
		if (Application.loadedLevel<Game.offsetLevelNum) {
			return;
		}
		
		// The host creates the room with countdownToRace at -1 and an empty curMode. The three
		// keys in sqlLobbyKeys are passed as the properties listed in the lobby.
		if (MainMenu.pIsHost) {
			Hashtable roomProperties = new Hashtable();
			roomProperties.Add( "levelName", this.levelName );
			roomProperties.Add( "netVersion", Game.netVersion );
			roomProperties.Add( "kills", 0 );
			roomProperties.Add( "startTimeRaceCountdown", (double)0 );
			roomProperties.Add( "curMode", "" );

			roomProperties.Add( "countdownToRace", -1 );
			roomProperties.Add( "totalTimeRaceCountdown", Game.totalTimeRaceCountdown );
			String[] sqlLobbyKeys=new String[3];
			sqlLobbyKeys[0]="levelName";
			sqlLobbyKeys[1]="countdownToRace";
			sqlLobbyKeys[2]="netVersion";
			
			int maxPlayers=Game.maxPlayers;
			PhotonNetwork.CreateRoom(MainMenu.pRoomName, true, true, maxPlayers, roomProperties, sqlLobbyKeys);
		} else {
			//join room
			PhotonNetwork.JoinRoom(MainMenu.pRoomName);
		}
	}
	
	
	
	
	
	
	/// <summary>
	/// Publishes the local player's stat properties, spawns the chosen car over the network and
	/// joins the countdown. The master sets the shared start time, while other clients read it and
	/// leave if the room is no longer counting down.
	/// </summary>
	public override void StartGame() {
		print("GameManagerRace:StartGame");
		myProps=new Hashtable();
		
		// Stats are stored as strings because updateCarInfoPhotonPlayers parses them back with
		// int.Parse and double.Parse; rank 999 marks a player who has not finished.
		myProps.Add("xpEarned","0");
		myProps.Add("killsWon","0");
		myProps.Add("rankWon", "999");
		myProps.Add("rankWonElapsedTime", "0");
		
		myProps.Add("honorPoints", ""+phpLogin.honorPoints);
		myProps.Add("login", ""+phpLogin.formLogin);
		myProps.Add("upgrades", phpLogin.getUpgradesTxt());

		PhotonNetwork.player.SetCustomProperties(myProps);
		print ("my props: "+PhotonNetwork.player.customProperties.ToStringFull());
		
		print ("Game.chosenCarNum="+Game.chosenCarNum);
		print ("playerPrefabs="+playerPrefabs);
		
		// chosenCarNum is 1-based: a value of 4 with three prefabs would index past the array, so
		// it falls back to the first car.
		if (Game.chosenCarNum-1 >= playerPrefabs.Length) {
			print (">>>>>>>>>>>>>>>>>>>>>>>> WARNING :  chosenCar does not exist!");
			Game.chosenCarNum=1;
		}
		GameObject playerObj = (GameObject)PhotonNetwork.Instantiate(playerPrefabs[Game.chosenCarNum-1].name, transform.position, Quaternion.identity, 0);

		car = playerObj.GetComponent<Car>();
		
		car.initPos();
		// Shifts the car right by lineUpDistSep for each player in the room, so each newcomer
		// lines up further along the grid; raceStartPos records that slot.
		car.tf.position +=car.tf.right*lineUpDistSep*PhotonNetwork.playerList.Length;
		car.raceStartPos=car.tf.position; 
		
		g.player = car;
		
		g.cam.target = car.rigidbody;
		
		print ("curMode:"+PhotonNetwork.room.customProperties["curMode"]);
		// The master stamps network time as the countdown start and writes it to the room, and
		// clients read the same value, so every clock counts from one moment.
		if (PhotonNetwork.isMasterClient) {
			g.startTimeRaceCountdown=PhotonNetwork.time;
			PhotonNetwork.room.customProperties["startTimeRaceCountdown"]=g.startTimeRaceCountdown;
			PhotonNetwork.room.SetCustomProperties(PhotonNetwork.room.customProperties);
		} else {
			g.startTimeRaceCountdown=(double)PhotonNetwork.room.customProperties["startTimeRaceCountdown"];
			
			// don't want countdown mode here!!
			string curModeTxt=(string)PhotonNetwork.room.customProperties["curMode"];
			// A client that joins while curMode is anything other than countdown treats the race
			// as running and leaves the room.
			if (curModeTxt!="countdown") {
				print ("PROBLEM:  Mode is NOT countdown .. assume Race Already Started - Go Back To Lobby");
				startLeaveRoom();
			}
		}
		
		StartCoroutine(startRaceCountdown());
	}
	
	
	
	
	/// <summary>
	/// Spawns local bots until 5 objects tagged "enemy" exist. c starts at 1, so prefab 0 is never
	/// used as a bot, and the lateral offset (c-3) spreads them left and right of the player, 16
	/// units ahead and 5 up. Each bot gets its own nameID and starts unranked (999).
	/// </summary>
	public override void startBots() {
		int c=0;
		while(true) {
			// The count includes every enemy-tagged object, so enemies already in the scene reduce
			// how many bots are added.
			if (GameObject.FindGameObjectsWithTag("enemy").Length>=5) {
				break;
			}
			c++;
			// With no enemies present, c runs from 1 to 5, giving lane offsets from -2 to +2, that
			// is -24 to +24 units. playerPrefabs then needs at least six entries.
			GameObject carObj=(GameObject)GameObject.Instantiate(playerPrefabs[c].gameObject,car.tf.position+car.tf.right*lineUpDistSep*(c-3)+car.tf.forward*16+car.tf.up*5,car.tf.rotation);
			print ("enemyCarObj="+carObj);
			
			Car thisCar=carObj.GetComponent<Car>();
			thisCar.isBot=true;
			thisCar.isRaceBot=true;
			thisCar.isEnemy=true;
			thisCar.isPlayer=false;
			thisCar.teamName="bot";
			thisCar.gameObject.tag="enemy";
			thisCar.nameID="bot"+c;
			thisCar.rankWon=999;
	
			thisCar.nickname=thisCar.carName+" Bot";
		}
	}
	
	
	
	/// <summary>
	/// Closes the race through the finish box when one exists, then starts the periodic results
	/// refresh.
	/// </summary>
	public override void finish() {
		
		if (g.finishBox) {
			g.finishBox.finish();
		}
		StartCoroutine(refreshSortThePlayerList());
	}
	
	/// <summary>
	/// Re-sorts the results every half second while the mode is race or finish, so late finishers
	/// appear; it stops once the mode changes to anything else.
	/// </summary>
	public override IEnumerator refreshSortThePlayerList() {
		print("RACE:  start-> refreshSortThePlayerList!");
		
		while(g.mode=="finish" || g.mode=="race") {
			sortThePlayerList();
			yield return new WaitForSeconds(.5f);
		}
		
	}
	
	
	IEnumerator startRaceCountdown() {
		
		// Default wait is 30 seconds, cut to 6 when fewer than 2 players are in the room so a lone
		// player starts almost at once.
		Game.totalTimeRaceCountdown=30;
		// no count down - asap mode
		if (PhotonNetwork.playerList.Length<2) {
			print ("!!! ==> totalTimeRaceCountdown=6 because PhotonNetwork.playerList.Length=" +PhotonNetwork.playerList.Length);
			Game.totalTimeRaceCountdown=6;
		}
		
		
		// setMode runs as its own coroutine alongside this one.
		StartCoroutine(g.setMode("countdown"));
		
		// The loop below needs a Stoplight in the scene; its isFlagGirlActive and isActive flags
		// keep startFlagGirl and startCountdown from being called again.
		Stoplight stoplight = FindObjectOfType(typeof(Stoplight)) as Stoplight;

		// Waits until a nonzero start time exists: the master takes it from network time and stores
		// it in the room property "startTimeRaceCountdown", which the others poll every 0.1 s.
		while(g.startTimeRaceCountdown==0){
			if (PhotonNetwork.isMasterClient) {
				g.startTimeRaceCountdown=PhotonNetwork.time;
				if (g.startTimeRaceCountdown>0) {
					print ("__NEW startTime:"+g.startTimeRaceCountdown);
					PhotonNetwork.room.customProperties["startTimeRaceCountdown"]=g.startTimeRaceCountdown;
					PhotonNetwork.room.SetCustomProperties(PhotonNetwork.room.customProperties);
					break;
				}
			} else {
				if (PhotonNetwork.room!=null) g.startTimeRaceCountdown=(double)PhotonNetwork.room.customProperties["startTimeRaceCountdown"];
				else g.startTimeRaceCountdown=0;
				if (g.startTimeRaceCountdown>0) break;
			}
			yield return new WaitForSeconds(.1f);
		}
		
		////////////////////////////////////
		/////// pre race ( countdown )
		while(PhotonNetwork.connected){
			
			// race countdown
			g.elapsedTime = (double)(PhotonNetwork.time - g.startTimeRaceCountdown);
			// With the start at network time 1000, the time now 1024.4 and a total of 30,
			// elapsedTime is 24.4 and curTimeLeft is 5.6, so secsLeft is 5. The flag girl is
			// already shown, and the stoplight starts once 3 or fewer seconds are left.
			g.curTimeLeft = 	Game.totalTimeRaceCountdown-g.elapsedTime;

			
			int secsLeft=Mathf.FloorToInt((float)g.curTimeLeft);
			// Only the master publishes countdownToRace, and only when a new lower second is
			// reached, so the room property is written about once per second.
			if (secsLeft<raceCountdownSecondsLeft) {
				raceCountdownSecondsLeft=secsLeft;
				if (PhotonNetwork.isMasterClient) setMyRoomProp("countdownToRace",raceCountdownSecondsLeft);
			}
			
			if (!stoplight.isFlagGirlActive && g.curTimeLeft<=6) {
				stoplight.startFlagGirl();
			}
			if (!stoplight.isActive && g.curTimeLeft<=3) {
				StartCoroutine(stoplight.startCountdown());
			}
			
			// The master starts its car once less than 1 second remains. A client waits until
			// curTimeLeft falls below -1, two seconds past the master's trigger point.
			if (g.curTimeLeft<1 && (PhotonNetwork.isMasterClient || g.curTimeLeft<-1)) {
				print ("GameManagerRace Clock : COUNTDOWN FINISHED!");
				print ("PhotonNetwork.time:"+PhotonNetwork.time+":"+g.startTimeRaceCountdown+":"+g.elapsedTime+":"+g.curTimeLeft+":"+Game.totalTimeRaceCountdown);
				print ("Start Race!");
				if (PhotonNetwork.isMasterClient) {
					g.player.gameObject.SendMessage("startRace");
				} else {
					// this is happeneing to quickly .. i still don't have the master client connected
					if (g.curTimeLeft<-1) {
						g.player.gameObject.SendMessage("startRace");
					}
				
				}
				// Clearing the clock and zeroing curTimeLeft ends the countdown display before the
				// loop exits.
				g.clockTxt.text="";
				g.curTimeLeft=0;
				break;
			} else {
				g.clockTxt.text=Game.getClockTxt((float)g.curTimeLeft);
			}
			yield return new WaitForSeconds(.01f);
		}
		
	}
	
	/// <summary>
	/// Points fall linearly with rank: (totalRacers - rank + 1) times rankPointsCoef. With 6 racers
	/// and a coefficient of 10, rank 1 earns 60 and rank 6 earns 10. Ranks of 0 or below, or at or
	/// above maxPlayers, earn 0, and a negative result is clamped to 0.
	/// </summary>
	public override int getMyRankPointsEarned(int rankWon) {
		print ("getMyRankPointsEarned for RANK:"+rankWon);
		int earnPoints=0;
		
		if (rankWon>0 && rankWon<Game.maxPlayers) {
			earnPoints = (int)(((Game.totalRacers-rankWon)+1) * Game.rankPointsCoef);
			print ("Game.totalRacers:"+Game.totalRacers+"  Game.rankPointsCoef="+Game.rankPointsCoef);
			print("SO rankPoints="+earnPoints);
		} else {
			print ("getMyRankPointsEarned:WARNING rankWon is either 0, or "+rankWon+" >=Game.maxPlayers:"+Game.maxPlayers);
		}
		if (earnPoints<0) {
			print ("WARNING: points<0 so defaulting to 0");
			earnPoints=0;
		}
		
		print ("rankPoints="+earnPoints);
		
		
		return earnPoints;
	}
	
	/// <summary>
	/// Copies each remote player's string properties onto the matching Car, skipping the local car
	/// and players without a spawned car. killsWon and rankWon are reset first, so a missing
	/// property leaves 0 kills and an unranked 999. curXP is honorPoints plus xpEarned, and
	/// assignLevel is called even when honorPoints is absent.
	/// </summary>
	void updateCarInfoPhotonPlayers() {
		foreach (PhotonPlayer co in PhotonNetwork.playerList) {
			Car car=g.getCarByID(co.ID);
			if (car==null) continue;
			if (car.isPlayer) continue;
			
			car.killsWon=0;
			car.rankWon=999;
			
			if (co.customProperties["killsWon"]!=null) car.killsWon=int.Parse((string)co.customProperties["killsWon"]);
			if (co.customProperties["rankWon"]!=null) car.rankWon=int.Parse((string)co.customProperties["rankWon"]);

			if (co.customProperties["rankWonElapsedTime"]!=null)  car.rankWonElapsedTime=double.Parse((string)co.customProperties["rankWonElapsedTime"]);
			
			if (co.customProperties["xpEarned"]!=null) car.xpEarned=int.Parse((string)co.customProperties["xpEarned"]);
			
			if (co.customProperties["honorPoints"]!=null) car.curXP=int.Parse((string)co.customProperties["honorPoints"])+car.xpEarned;
			car.assignLevel(car.curXP);		
		}
		
	}
	
	
	/// <summary>
	/// Refreshes remote stats, then gathers every Car in the scene, bots included, sorts them by
	/// rankWon and stores one Hashtable of display strings per car in finishing order.
	/// </summary>
	public override void sortThePlayerList() {
		updateCarInfoPhotonPlayers();
		
		int c=0;
		
		sortedPlayerList = (Car[]) GameObject.FindObjectsOfType(typeof(Car));
		
		Array.Sort(sortedPlayerList, new CarPlayerCompare());
		
		// convert to ht
		sortedPlayerListResults=new Hashtable[sortedPlayerList.Length];
		
		c=0;
		foreach(Car bot in sortedPlayerList) {
			
			// Shown XP is xpEarned scaled by Game.xpCoef and floored: 45 with a coefficient of 1.5
			// shows +67.
			int xpEarned=(int)Mathf.FloorToInt(bot.xpEarned*Game.xpCoef);
			// Position numbers follow sort order, so unranked cars at 999 are numbered after all
			// finishers.
			string nameDisplay_="#"+(c+1)+". "+bot.nickname+":";
			string kills_=""+bot.killsWon;
			// The raw elapsed time is kept as a string; OnGUI parses it back and skips rows where
			// it is 0.
			string finishTimeFormatted_=""+bot.rankWonElapsedTime;
			
			string xp_="+"+xpEarned;
			int total_=xpEarned;
			string lvlNum_=""+bot.curLevel;
			
			sortedPlayerListResults[c]=new Hashtable();
			sortedPlayerListResults[c]["name"]=nameDisplay_;
			sortedPlayerListResults[c]["rankWonElapsedTime"]=finishTimeFormatted_;
			sortedPlayerListResults[c]["kills"]=kills_;
			sortedPlayerListResults[c]["xp"]=xp_;
			sortedPlayerListResults[c]["total"]=""+total_;
			sortedPlayerListResults[c]["level"]=lvlNum_;
			// Marks the local player's row so that OnGUI can blink it.
			sortedPlayerListResults[c]["isPlayer"]= bot==g.player;
			
			c++;
		}
	}
	
	/// <summary>
	/// Orders cars by ascending rankWon. Equal ranks compare as 0, so their relative order after
	/// Array.Sort is not fixed.
	/// </summary>
	public class CarPlayerCompare: Comparer<Car> {
		
		public override int Compare(Car playerX, Car playerY){
			return playerX.rankWon-playerY.rankWon;
		}
		
	}
	
	
	
	/// <summary>
	/// During a race, once the player has been idle longer than inactivityLogout, a further
	/// countdown of about 10 seconds is shown, and the room is left when it reaches 0.
	/// </summary>
	void Update() {
		if (g.mode=="race" && PhotonNetwork.room!=null && g.player==true) {
			// test inactive and logout
			if (Time.time-g.player.timeOfLastActivity>inactivityLogout) {
				// With inactivityLogout at 60 and 63.2 seconds idle, CeilToInt(60 + 10 - 63.2)
				// gives 7 seconds left.
				logoutCountdown=Mathf.CeilToInt(inactivityLogout+10-(Time.time-g.player.timeOfLastActivity));
				// prevLogoutCountdown limits the messages to one for each change of whole second.
				if (logoutCountdown!=prevLogoutCountdown) {
					if (logoutCountdown>0) g.inform ("[INACTIVE] You will be logged out in:"+logoutCountdown);
					else startLeaveRoom();
					
					prevLogoutCountdown=logoutCountdown;
				}
			}
		}
		
	}

	
	

	
	void OnGUI() {

		// Nothing is drawn outside a room.
		if (PhotonNetwork.room==null) return;
		
		if (GUI.Button(new Rect(0,0,50,24),"MENU")) {
      		Camera.main.gameObject.SendMessage("toggleVisibleOptionMenu",SendMessageOptions.RequireReceiver);
			
		}
		
		// While the options menu is open, only the MENU button is drawn.
		if (Game.optionsMenuVisible) return;


		
		GUI.skin=customSkin;
		activeStyle = new GUIStyle(GUI.skin.button);
		GUIStyle activeButton=activeStyle;
		GUIStyle headerBig= GUI.skin.GetStyle("headerBig");
		GUIStyle hd= GUI.skin.GetStyle("header");
		GUI.skin.label.alignment=TextAnchor.UpperCenter;
		headerBig.alignment=TextAnchor.UpperCenter;
		
			// cGUIframeTime drives the blink of the local player's results row.
			cGUIframeTime+=Time.deltaTime;
		
		if (g.mode=="countdown") {
			GUILayout.FlexibleSpace();
			
			Rect m_Rect = new Rect((Screen.width/2)-400/2,Screen.height*.5F,400,800);
			// Above 9 seconds the banner sits near the top and reads Waiting For Players. From 9
			// down to 4 it shows GET READY!, and from 3 on no banner is drawn while the stoplight
			// runs.
			if (raceCountdownSecondsLeft>9) m_Rect.y=Screen.height*.15F;
			GUILayout.BeginArea(m_Rect);
			GUILayout.BeginVertical();
			GUILayout.BeginHorizontal();
			if (raceCountdownSecondsLeft>9) GUILayout.Label("Waiting For Players",headerBig,GUILayout.Width(400));
			else if (raceCountdownSecondsLeft>3) GUILayout.Label("GET READY!",headerBig,GUILayout.Width(400));
			GUILayout.EndHorizontal();
			GUILayout.EndVertical();
			GUILayout.EndArea();
		}
		
	
			// Draws the XP gain three times with small offsets: a dark shadow, a red copy and the
			// green text on top, until cInformKillTexture counts down to 0.
			if (cInformKillTexture>0) {
				cInformKillTexture-=Time.deltaTime;
				string xpTxt="+"+curInformKillTextureXP+"xp";
				
				GUIStyle huge= GUI.skin.GetStyle("huge");
				
				float Xpos=0;
				float Ypos=Screen.height*.6F;
		
				
				Rect pos=new Rect(Xpos+4,Ypos+4,Screen.width,Screen.height);
				huge.normal.textColor=new Color(.1F,.15F,.1F);
				GUI.Label(pos,xpTxt,huge);
				
				pos=new Rect(Xpos-2,Ypos-2,Screen.width,Screen.height);
				huge.normal.textColor=new Color(.5F,0F,0F);
				GUI.Label(pos,xpTxt,huge);
				
				pos=new Rect(Xpos,Ypos,Screen.width,Screen.height);		
				huge.normal.textColor=new Color(.2F,1,.2F);
				GUI.Label(pos,xpTxt,huge);		
	
			}		
		
		
		if (sortedPlayerListResults!=null) {
			if (sortedPlayerListResults.Length==0) print ("WARNING: sortedPlayerListResults.Length==0");
		}
		
		// The finish table is drawn only once results exist; otherwise the live player list is
		// shown.
		if (g.mode=="finish" && sortedPlayerListResults!=null && sortedPlayerListResults.Length>0) {
		

			
			Rect rectR = new Rect((Screen.width/2)-bgResults.width/2,60,bgResults.width,bgResults.height);
			GUI.Label(rectR,bgResults);
			GUILayout.BeginArea(rectR);
			GUILayout.BeginVertical();
			
			GUILayout.BeginVertical();
			
			GUILayout.Space(bgResultsRace_Ypos);
		
			for(int c=0;c<sortedPlayerListResults.Length;c++) {
				string nameDisplay_=(string)sortedPlayerListResults[c]["name"];
				string finishTimeFormatted_=(string)sortedPlayerListResults[c]["rankWonElapsedTime"];

				double ft=double.Parse(finishTimeFormatted_);
				string rankWonElapsedTime_ = Game.getClockTxt((float)ft,true);

				// Rows with an elapsed time of 0 are skipped, so cars without a recorded finish
				// time do not appear.
				if (ft==0) continue;
				
				string kills_=(string)sortedPlayerListResults[c]["kills"];

				string xp_=(string)sortedPlayerListResults[c]["xp"];
				string lvlNum_=(string)sortedPlayerListResults[c]["level"];
				bool isPlayer=(bool)sortedPlayerListResults[c]["isPlayer"];
		
				GUI.skin.label.alignment=TextAnchor.UpperLeft;
				
				hd.normal.textColor=clr_brightBlue2;
				
				if (isPlayer)  {
					
					// The local row shows brightBlue2 for 0.3 seconds, then white until
					// cGUIframeTime reaches 0.6 and resets.
					if (cGUIframeTime>0.3F) {
						hd.normal.textColor=new Color(1,1,1);
						
						if (cGUIframeTime>0.6F) cGUIframeTime=0;
					}
				}
				
				// Column widths derive from bgResultsRace_Xsep: three units for the name, two for
				// the time and one each for kills, xp and level. A value of 60 gives 180, 120 and
				// 60 pixels.
				int sepa=bgResultsRace_Xsep;
				
				GUILayout.BeginVertical();
				GUILayout.BeginHorizontal();
				GUILayout.Space(bgResultsRace_Xpos);
				GUILayout.Label(nameDisplay_,hd,GUILayout.Width(sepa*3));
				GUILayout.Label(rankWonElapsedTime_,hd,GUILayout.Width(sepa*2));
				
				GUILayout.Label(kills_,hd,GUILayout.Width(sepa));
				
				GUILayout.Label(xp_,hd,GUILayout.Width(sepa));
				
				GUILayout.Label(lvlNum_,hd,GUILayout.Width(sepa));
				
				GUILayout.EndHorizontal();
				GUILayout.EndVertical();
				
			}
		
			
			GUILayout.EndVertical();
	
			GUILayout.EndVertical();
		
			GUILayout.EndArea();		
			
			
			
			// The lobby button area starts at y = bgResults.height - 100, centred horizontally
			// like the results background.
			Rect rectR2 = new Rect((Screen.width/2)-bgResults.width/2,bgResults.height-100,bgResults.width,bgResults.height);
			GUILayout.BeginArea(rectR2);
			
			GUILayout.BeginVertical();
			
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUI.skin.label.alignment=TextAnchor.UpperCenter;
			
			if (GUILayout.Button("RETURN TO LOBBY",activeButton)) {
				startLeaveRoom();
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			
			
			
			
			GUILayout.EndVertical();

			GUILayout.EndArea();
			
		} else {
			
			// Outside the finish screen, a narrow column lists each room player with their name,
			// the level from their Car (0 if none is spawned) and their kills when that property
			// is set.
			GUILayout.BeginArea(new Rect(10,60,100,400));
			GUILayout.BeginVertical();			
			GUI.skin.label.normal.textColor=clr_brightBlue;

			GUI.skin.label.alignment=TextAnchor.UpperLeft;
			
			string nameDisplay_="";
			foreach(PhotonPlayer co in PhotonNetwork.playerList) {
				Car car=g.getCarByID(co.ID);
				int lvl_=0;
				if (car!=null)  lvl_=car.curLevel;
				
				
				GUILayout.BeginHorizontal();
				
				
				nameDisplay_=co.name;
				nameDisplay_+="\nLvl: "+lvl_;
				
				if (co.customProperties["killsWon"]!=null) {
					nameDisplay_+="\nK: "+(string)co.customProperties["killsWon"];
				}
		
				GUILayout.Label(nameDisplay_);
				
				GUILayout.EndHorizontal();
				
			}
			
			GUILayout.EndVertical();

			GUILayout.EndArea();

			
		}
		
	}
	
	

}
