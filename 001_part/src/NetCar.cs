/*
 * Networks one car across a Photon room. On spawn it sorts the car into local player or remote
 * enemy and copies the owner's custom properties (name, upgrades, team, level) onto the Car
 * component. It then relays race, battle, flag, damage and kill events between clients. Most
 * events apply locally and send an RPC to PhotonTargets.Others whose handler repeats the effect;
 * damage, health, kill and fire RPCs go to All, so every client including the sender runs one
 * handler. Shared state lives in the scene's Game instance, the GameManager on the Photon object,
 * and room custom properties that are mostly written only on the master client.
 * OnPhotonSerializeView streams transform, velocity, controls, aim and turbo from the owner, and
 * Update blends remote copies toward them.
 */
using UnityEngine;
using System.Collections;

public class NetCar : Photon.MonoBehaviour 
{
	GameObject photon;
	ChatBraretia chat;
	Car car;
	Gun gun;
	Game g;
	GameManager gameManager;
	TextMesh nametag;

	/// <summary>
	/// Compared against Time.time in flagWon and RPCflagWon, where a capture less than 8 seconds
	/// after the previous one is handled apart; a value of zero marks that no capture has been
	/// recorded yet.
	/// </summary>
	float tlfw = 0;//time last flag won


	void Awake () 
	{
		
		//REQUIRED for "do not instantiate" scene to work
		if(Application.loadedLevelName == "Garage")
		{
			// Both the PhotonView and this component are destroyed, and the return keeps the rest
			// of Awake from using a view that is being removed.
			Object.Destroy(gameObject.GetComponent("PhotonView"));
			Object.Destroy(this);//"NetCar" = this class
			
			return;
		}
		else
		{			
			g			= Object.FindObjectOfType(typeof(Game)) as Game;

			// With networking off or no multiplayer mode, the component disables itself before any
			// Photon lookup, so car, chat and gameManager stay null.
			if(Game.dbNetOff || Game.multiplayerMode == "")
			{
				this.enabled = false;
				return;
			}

			// Chat and GameManager are both read from the scene object named Photon, which has to
			// exist in every networked scene.
			photon = GameObject.Find("Photon");
			chat = photon.GetComponent<ChatBraretia>();
			gameManager = photon.GetComponent<GameManager>();
			
			car	= GetComponent<Car>();
			gun	= car.gun;
			
			// PhotonView ownership decides the role: the owning client drives this car as its
			// player and every other client treats it as a network enemy; the tag below follows
			// the same split.
			car.isPlayer = photonView.isMine;
			car.isNetEnemy = !photonView.isMine;
				
			//set tag
			if(photonView.isMine == false)
				gameObject.tag = "enemy";
			else
				gameObject.tag = "Player";

			// The view ID also becomes nameID, the string every RPC in this class sends to
			// identify a car and resolves with g.getCarNamed; view 1001 gives nameID "1001".
			gameObject.name += photonView.viewID;
			
			//assign player stats to car.. this allows control of one's own AI cars, such as bots (for the master client)
			car.nameID = ""+photonView.viewID;

			// A view without an owner is named Bot; an owned view takes the owner's Photon name
			// and, if present, the upgrades string from the owner's properties.
			if(photonView.owner != null)
			{
				car.nickname = photonView.owner.name;

				if(photonView.owner.customProperties["upgrades"] != null){
					car.assignUpgrades(phpLogin.getUpgradesList((string)photonView.owner.customProperties["upgrades"]));}
			}
			else
				car.nickname = "Bot";
			
			if(car.isNetEnemy)
			{
				// Only remote cars keep a nametag reference; it is cleared here and refilled each
				// frame by Update, so the local player's nametag stays null.
				nametag = car.tf.Find("Nametag").GetComponent<TextMesh>();
				nametag.text = string.Empty;
			}
		}
		
	}
	
	
	void OnPhotonInstantiate (PhotonMessageInfo info) 
	{
		// Returns early when car is still unset, so the restore steps below only run once Awake
		// has resolved the Car.
		if(car == null)// because wont wait til Awake event
		{
			return;
		}
		
		print("INSTANTIATE:   Game.multiplayerMode="+Game.multiplayerMode+"   isMine:"+photonView.isMine);
		
		// The owner's teamName property is applied only to remote cars and only in arena mode.
		if(Game.multiplayerMode == "arena" && !photonView.isMine && photonView.owner != null){ string remoteTeam = (string)photonView.owner.customProperties["teamName"]; car.assignTeam(remoteTeam);}
		
		//remote player (restore their last level)
		if(photonView.owner != null && photonView.owner.customProperties["honorPoints"] != null)
		{
			// honorPoints is stored as a string property, so it is parsed here; int.Parse throws
			// on a non-numeric string. With no property the level is assigned from 0.
			int remoteHonorPoints = int.Parse((string)photonView.owner.customProperties["honorPoints"]);
			car.assignLevel(remoteHonorPoints);
		}
		else
		{
			car.assignLevel(0);
		}

		
		if(photonView.owner != null && photonView.owner.customProperties["login"] != null)
		{
			car.isAdmin = (string)photonView.owner.customProperties["login"] == "admin_user"; 
		}
		
		
		//restore flags attached for joiners during a match
		if(	    PhotonNetwork.room.customProperties["flagOwner_"+car.enemyTeamName] != null &&
				(string)PhotonNetwork.room.customProperties["flagOwner_"+car.enemyTeamName] == car.nameID){
				
				// A late joiner re-attaches a flag when the room property flagOwner_<enemyTeam>
				// equals this car's nameID; with enemyTeamName "blue" and flagOwner_blue "2001",
				// car "2001" gets the object named flag-blue attached.
				Flag fg = GameObject.Find("flag-"+car.enemyTeamName).GetComponent<Flag>();
				
				fg.attachTo(car);
				car.flagAttached = fg;
		}
				
	}
	
	
	void updateMode(string newMode){	
		// Only the master client writes curMode to the room; flagCaptured is skipped, so curMode
		// keeps its previous value through a capture.
		if(PhotonNetwork.isMasterClient)
		{
			if(newMode == "flagCaptured"){
				print ("--NEW:isMasterClient:  do not update room props for flagCaptured mode");
				return;
			}
		
			gameManager.setMyRoomProp("curMode", newMode);
			print ("__updateMode:"+newMode);	
		}
	}
	
	void nextRound(){
		print ("nextRound()");

		g.resetRound();
		// RPCnextRound repeats both the reset and the display counter on the other clients, so all
		// clients end in the same state.
		photonView.RPC("RPCnextRound", PhotonTargets.Others);
		
		gameManager.cDisplayPlayers = 10;//make sure they are all displayed for 10secs


	}
	
	[RPC]
	void RPCnextRound(){
		print ("RPCnextRound()");

		g.resetRound();
		gameManager.cDisplayPlayers = 10;
	}
	
	
	

	/// <summary>
	/// Clears the cached sorted list, this client's player properties and the four team counters,
	/// both on g and in the local room property table; this method edits that table in place
	/// without calling SetCustomProperties.
	/// </summary>
	void resetBattleStats()
	{
		print ("resetBattleStats.. isMaster=="+PhotonNetwork.isMasterClient);
		
		//set properties to default value (for Game Room's Team Kills and Flags)
		
		gameManager.sortedPlayerList = null;
		print ("gameManager.sortedPlayerList="+gameManager.sortedPlayerList);

		gameManager.resetMyProps();
		
		g.teamBlueKills = 0; 
		g.teamRedKills = 0;
		g.teamBlueFlags = 0; 
		g.teamRedFlags = 0;

		PhotonNetwork.room.customProperties["blueKills"] = 0;
		PhotonNetwork.room.customProperties["redKills"] = 0;
		PhotonNetwork.room.customProperties["blueFlags"] = 0;
		PhotonNetwork.room.customProperties["redFlags"] = 0;
		
		g.updateTeamStats();
	}
	
	
	
	void resetBattle(){
		print ("NetCar: resetBattle()");
		
		g.resetBattle();
		
		// The handler only calls g.resetBattle, so the sender and receivers perform the same
		// reset.
		photonView.RPC("RPCresetBattle", PhotonTargets.Others);//for the sender it is handled locally
	}
	

	[RPC]
	void RPCresetBattle(){
		print ("================== RECIEVED resetBattle from MASTER (or any player who noticed curTimeLeft<-5) ======================");

		print ("RPCresetBattle()");

		g.resetBattle();
	}
	
	
	void resetClock(){

		print ("NetCar: resetClock!");
		
		//set to PhotonNetwork time, so that anyone joining after the creation of a battle, knows how long ago it started.
		g.startTime = PhotonNetwork.time;
		gameManager.startClock();

		// Every caller sets its own g.startTime, but only the master client publishes it as the
		// startTime room property for later joiners.
		if(PhotonNetwork.isMasterClient)
		{
			PhotonNetwork.room.customProperties["startTime"] = g.startTime;			
			PhotonNetwork.room.SetCustomProperties(PhotonNetwork.room.customProperties);
			
			print ("isMasterClient, so updating the custom room property 'startTime'");
		}
		else{
			print ("is NOT MasterClient, so setting the custom room property as: PhotonNetwork.time: "+g.startTime);
		}

	}

	void startRace(){
		print ("NetCar: startRace()");

		// startBots runs before g.StartRace on the sender and, through RPCstartRace, in the same
		// order on every other client.
		gameManager.startBots();
		g.StartRace();
		photonView.RPC("RPCstartRace", PhotonTargets.Others);//for the sender it is handled locally
	}
	

	[RPC]
	void RPCstartRace()
	{
		print ("RPCstartRace()");
		
		gameManager.startBots();
		g.StartRace();
	}
	
	void updateFlagOwner(string flagName, Car grabCar){
		// The Unity object truth test ignores a null or destroyed car; every call in this class
		// reaches here only on the master client.
		if(grabCar)
		{
			print ("updateFlagOwner:"+flagName+":"+grabCar);
			// Records the holder as flagOwner_<team> = nameID and sends the whole property table.
			PhotonNetwork.room.customProperties["flagOwner_"+flagName] = grabCar.nameID;
			PhotonNetwork.room.SetCustomProperties(PhotonNetwork.room.customProperties);	
		}
	}
	
	void removeFlagOwner(string flagName){
		if(PhotonNetwork.isMasterClient)	
		{
			print ("removeFlagOwner:"+flagName);
			// An empty string instead of removing the key makes OnPhotonInstantiate's nameID
			// comparison fail, so joiners re-attach no flag.
			PhotonNetwork.room.customProperties["flagOwner_"+flagName] = string.Empty;
			PhotonNetwork.room.SetCustomProperties(PhotonNetwork.room.customProperties);	
		}
	}
	
	void flagGrab(){

		// Called for the local player; nothing happens outside battle mode.
		if(g.mode != "battle")//if unknown game
			return;
		
		
		string msg = g.player.nickname+" grabbed "+g.player.enemyTeamName+" flag!";
		
		
		if(g.mode.Equals("battle"))
			g.inform(msg, 1);
			
		
		// to get this to work when it is the MasterClient grabbing the flag, return the name of the player who grabbed it
		photonView.RPC("RPCflagGrab", PhotonTargets.Others, g.player.nameID, msg);
		
		if(PhotonNetwork.isMasterClient)
		{
			updateFlagOwner(g.player.enemyTeamName, g.player);
		}
	}
	
	
	[RPC] void RPCflagGrab(string carName, string msg)
	{
		
		if(g.mode.Equals("battle"))
			g.inform(msg, 1);

		
		// Receivers resolve the grabber by nameID; an unknown name skips everything except the
		// message.
		Car grabCar = g.getCarNamed(carName);
		
		if(grabCar)
		{
			Flag fg = GameObject.Find("flag-"+grabCar.enemyTeamName).GetComponent<Flag>();
			
			fg.attachTo(grabCar);
			
			grabCar.flagAttached = fg;
			
			//force update of the red/blue/green teamCarSize
			gameManager.cDisplayPlayers = 10f;
			
			// When the grab came from a non-master client, the master's copy of this handler is
			// what writes the room property.
			if(PhotonNetwork.isMasterClient)
			{
				updateFlagOwner(grabCar.enemyTeamName, grabCar);
			}
		}
	}
	
	
	public void sortThePlayerList()
	{
		// The coroutine runs on this component, so it stops if this object is destroyed or
		// deactivated.
		StartCoroutine(gameManager.refreshSortThePlayerList());
	}
	
	void rankWon(){

		gameManager.finish();
		
		// The finisher reports only to the master client with its own elapsed time; the place
		// number comes back later through RPCrankWonInform.
		photonView.RPC("RPCrankWon", PhotonTargets.MasterClient,g.player.nameID, g.elapsedTime);
	}
	
	void rankWonBot(string rankWonCarName){
		// Bot finishes are ranked locally without the master round trip, using the shared static
		// Game.rankCount as the place.
		Game.rankCount++;
				
		Car botCar = g.getCarNamed(rankWonCarName);
		
		botCar.rankWon = Game.rankCount;
		botCar.rankWonElapsedTime = g.elapsedTime;
		
		
		print ("BOT! ---RPCrankWonInform-----------");
		print ("BOT! rankWonCarName:"+rankWonCarName);
		print ("BOT! rankWon:"+botCar.rankWon);
		print ("BOT! rankWonElapsedTime:"+botCar.rankWonElapsedTime);
		
		
		string placeName = string.Empty;
		switch(Game.rankCount){
		case 1:
			placeName = "1st";
			break;
		case 2:
			placeName = "2nd";
			break;
		case 3:
			placeName = "3rd";
			break;
		// Places above 3 get a th suffix; rank 4 gives 4th.
		default:
			placeName = Game.rankCount+"th";
			break;
		}
		
		string txt = botCar.nickname+" finished "+placeName+" place!";
		g.inform(txt, 4);
		
		sortThePlayerList();
	}
	
	[RPC] void RPCrankWon(string rankWonCarName, double elapsedTime){
	
		print ("MasterClient=> RPCrankWon: "+rankWonCarName+" ... elapsedTime:"+elapsedTime);
		
		// Runs on the master. A reported time more than 3 seconds below the master's clock is
		// replaced with it: master 60.0 and reported 55.0 gives 60.0, while 58.5 is kept.
		if(elapsedTime < g.elapsedTime)
		{
			print ("MasterClient=> RPCrankWon: time discrepancy="+(g.elapsedTime-elapsedTime));
			
			//defensive against any potential cheating +3secs
			if(g.elapsedTime - elapsedTime > 3)
			{
				elapsedTime = g.elapsedTime;//replace it with masterClient's time
			}
		}
		
		// A time not below prevRankTime is moved to prevRankTime minus 0.1; prevRankTime 50.0 and
		// time 52.0 gives 49.9.
		if(gameManager.prevRankTime <= elapsedTime)
		{
			print ("RPCrankWon=> WARNING: prevRankTime<elapsedTime for this player! (ADJUSTING) "+rankWonCarName);
			elapsedTime = gameManager.prevRankTime - 0.1;
		}
		
		// The master increments the counter before broadcasting, so each finisher gets the next
		// place and All, including the master, receive it.
		Game.rankCount++;
		photonView.RPC("RPCrankWonInform", PhotonTargets.All, rankWonCarName, Game.rankCount, elapsedTime);
		print ("XXXX CALL:RPCrankWonInform: "+rankWonCarName+":"+Game.rankCount+":"+elapsedTime);
	}
	
	[RPC] void RPCrankWonInform(string rankWonCarName, int rankNum, double elapsedTime)	
	{
		// Keeps the larger of the received rank and the local counter, so a client that missed
		// updates catches up and a late lower rank never lowers it.
		if(rankNum > Game.rankCount)
			Game.rankCount = rankNum;
		
				
		Car rankWonCar = g.getCarNamed(rankWonCarName);
		// A car not found on this client records nothing and shows no message.
		if(rankWonCar == null){
			return;
		}
		rankWonCar.rankWon = rankNum;
		rankWonCar.rankWonElapsedTime = elapsedTime;
	
		
		print ("---RPCrankWonInform-----------");
		print ("rankWonCarName:"+rankWonCarName);
		print ("rankWon:"+rankWonCar.rankWon);
		print ("rankWonElapsedTime:"+rankWonCar.rankWonElapsedTime);
		
		
		
		// The finisher's own client stores the authoritative time and rank as player properties
		// and adds honor points; other clients only show the finish message.
		if(rankWonCar == g.player)
		{
			gameManager.setMyCustomProp("rankWonElapsedTime", ""+elapsedTime);
			gameManager.setMyCustomProp("rankWon", ""+rankNum);
			
			gameManager.addMyHonorPoints();
			
			print ("-- ADDED HONOR POINTS --");
			
			print ("TODO: update the player's clock display to the now adjusted, authoritated elapsed time");
		}
		else
		{
				string placeName = string.Empty;
				switch(rankNum){
				case 1:
					placeName = "1st";
					break;
				case 2:
					placeName = "2nd";
					break;
				case 3:
					placeName = "3rd";
					break;
				default:
					placeName = rankNum+"th";
					break;
				}
				
				string txt = rankWonCar.nickname+" finished "+placeName+" place!";
				g.inform(txt, 4);
		}
		
		sortThePlayerList();
	}
	
	
	public void addMyHonorPoints()
	{
		gameManager.addMyHonorPoints();
	}
	

	
	//battle mode only..
	void flagWon(){
		
		// A second local capture less than 8 seconds after the last accepted one resets this
		// client's properties and leaves the room instead of scoring; captures at 100.0 and 105.0
		// seconds lead to leaving. tlfw only changes when a capture is accepted.
		float curTime = Time.time;
		if(curTime - tlfw < 8)
		{
			gameManager.resetMyProps();//carefull.. this resets stuff that might have been getting rpc's before leaving the room.. 
			
			StartCoroutine( gameManager.LeaveRoom() );
			return;//just in case
		}
		tlfw = curTime;
		
		if(!g.mode.Equals("battle"))//if unknown game
			return;
	
		
			
		// The capturer is always the local player; flagsWon is published as a player property
		// after the team stats update.
		Car flagWonCar			= g.player;
			
		flagWonCar.flagsWon++;
		
		string msg = flagWonCar.nickname+" captured the flag! +1 "+flagWonCar.teamName+" Team!";
		
		photonView.RPC("RPCflagWon", PhotonTargets.Others, g.player.nameID, msg);
		g.inform(msg, 5);
		
		// winningTeam is assigned before flagCaptured, whose comment says it resets every flag
		// except the winning team's.
		g.winningTeam = flagWonCar.teamName;
		g.flagCaptured();	//resets all flags except winning team (players resetProps and revive, gui resets)
		
		//update the team stats
		if(g.winningTeam == "red"){ 
			g.teamRedFlags++;
		}
		else if(g.winningTeam == "blue"){ 
			g.teamBlueFlags++;
		}
		
		g.updateTeamStats();
		gameManager.setMyCustomProp("flagsWon", ""+g.player.flagsWon);
		
		//award the xp for flag success
		int xpWon = (int)(Game.flagWinBonusCoef * g.getTeamEnemies().length);
		print("xpWon="+Game.flagWinBonusCoef+" x "+g.getTeamEnemies().length+" = "+xpWon);
		
		g.player.xpEarned += xpWon;
		gameManager.informKillTexture(Mathf.FloorToInt(xpWon*Game.xpCoef), "Flag");
		
		g.player.damageICausedSinceCapture = 0;//!!!important - since the one who captures the flag doesnt get points for chasing..if we didnt reset this, the capturer would still have the old damageICausedSinceCapture
	}
	
	[RPC] void RPCflagWon(string winningCarName, string msg){
		
		float curTime = Time.time;
		// Receivers use the same 8-second window, but a zero tlfw always accepts the first
		// capture, and a repeat inside the window is dropped instead of leaving the room.
		if(tlfw != 0)// that would indicate it is not the initialization state
		{
			float deltaTime = curTime - tlfw;
			
			if(deltaTime < 8)
				return;
				
		}
		tlfw = curTime;
		
		
		
		Car flagWonCar = g.getCarNamed(winningCarName);
		if(flagWonCar == null){
			return;
		}
		
		// The capturer already scored in flagWon, so its own copy of this RPC is ignored.
		if(flagWonCar == g.player)
		{
			print ("WARNING: receiving RPCflagWon, but i am the winner!  ABORTing");
			return;
		}
		
		
		//remove any flags that he might have been holding, before emitting the flag (resets the gui and also will turn the flag back over to its team, rather than send it flying)
		
		if(flagWonCar.flagAttached)
		{
			flagWonCar.flagAttached.attachTo(GameObject.Find("BaseTeam-"+flagWonCar.enemyTeamName));
			flagWonCar.flagAttached = null;
		}
		
		g.inform(msg,5); //show the full text
		
		g.winningTeam = flagWonCar.teamName;
		
		g.flagCaptured();	//resets all flags except winning team (players resetProps and revive, gui resets)
		
		
		if(g.winningTeam == g.player.teamName){ //also award team winners (BUT NOT THE ONE WHO CAPTURED IT)
		
			// Teammates of the capturer get a quarter of their damage since the last capture,
			// capped at half the capturer's bonus; damage 300 gives 75, and with coefficient 50
			// and 4 enemies the cap is 100, so 75 is awarded.
			int captureAssistXP = Mathf.FloorToInt(g.player.damageICausedSinceCapture*0.25f);
			print ("--->g.player.damageICausedSinceCapture="+g.player.damageICausedSinceCapture);
			print ("--->xpShareFlagBonus>>>captureAssistXP="+captureAssistXP);
			
			int maxCaptureAssistXP = Mathf.FloorToInt(Game.flagWinBonusCoef*g.getTeamEnemies().length*0.5f);//basically, half the size of the flag playe rwinns settles for!
			if(captureAssistXP > maxCaptureAssistXP)
			{
				print ("--->captureAssistXP is bigger than half the winner's earning.  Clamping to:"+maxCaptureAssistXP);
				captureAssistXP = maxCaptureAssistXP;
			}
		
			// Awards under 10 are dropped entirely.
			if(captureAssistXP >= 10){//prevent spam
				g.player.xpEarned += captureAssistXP;
				gameManager.informKillTexture(Mathf.FloorToInt(captureAssistXP*Game.xpCoef), "Flag");
			}
		}
		
		// Every receiver restarts this counter at each capture, whether its team won or not.
		g.player.damageICausedSinceCapture = 0;
		
		
		//update the team stats
		if(g.winningTeam == "red"){ 
			g.teamRedFlags++;
		}
		else if(g.winningTeam == "blue"){ 
			g.teamBlueFlags++;
		}
		
		g.updateTeamStats();
	}
	
	
	void showFire(ArrayList p){
		// p[0] must be the firing Car.
		Car car = (Car)p[0];

		photonView.RPC("RPCshowFire", PhotonTargets.All, car.nameID);
	}
	[RPC] void RPCshowFire(string carFiring_Name){
		
		Car fireCar = g.getCarNamed(carFiring_Name);
		
		// Receivers skip the car that is their own player and any car with distToCam of 900 or
		// more.
		if(fireCar != null && fireCar != g.player && fireCar.distToCam < 900)
			fireCar.gun.showFire(null, null);
			
	}
	
	

	void updateTeamStats(){
		// Only the master client publishes the four team counters from g into the room properties.
		if(PhotonNetwork.isMasterClient){
			PhotonNetwork.room.customProperties["blueKills"] = g.teamBlueKills;
			PhotonNetwork.room.customProperties["redKills"] = g.teamRedKills;
			PhotonNetwork.room.customProperties["blueFlags"] = g.teamBlueFlags;
			PhotonNetwork.room.customProperties["redFlags"] = g.teamRedFlags;

			PhotonNetwork.room.SetCustomProperties(PhotonNetwork.room.customProperties);
		}
	}
	
	
	

	// valentine kill
	void valentineKill(){
		// A flat 50 XP; the shown number is that times Game.xpCoef, floored.
		int xpEarned = 50;
		g.player.xpEarned += xpEarned;
		gameManager.informKillTexture(Mathf.FloorToInt(xpEarned*Game.xpCoef), "Valentine");
	}
	
	
	void netSelfDestruct(string msg){
		// Sends the local player's nameID and the message to Others; with no player yet nothing is
		// sent.
		if(g.player != null) //make sure masterclient has been established at least once before trying this
			photonView.RPC("RPCselfDestruct", PhotonTargets.Others, g.player.nameID, msg);
	}


	[RPC] void RPCselfDestruct(string carName, string msg){
		Car sdCar = g.getCarNamed(carName);
		if(sdCar == null){
			return;
		}
		
		msg = sdCar.nickname+" "+msg;
		
		if(g.mode == "battle" || g.mode == "race")
			g.inform(msg, 1);
		
		
		// A receiver that damaged this car gets assist XP: base kill XP times damage times 0.003,
		// capped at the base and dropped below 10. xpEarnedForDeath 100 at level 4 gives base 120,
		// and damage 200 gives 72.
		if(sdCar.damageICaused > 0)
		{
			int xpEarned = sdCar.xpEarnedForDeath + sdCar.curLevel*5;
			
			print ("RPCselfDestruct=====>You caused damage:"+sdCar.damageICaused);
			int assistXPbonus = Mathf.FloorToInt((float)xpEarned*sdCar.damageICaused*0.003f);
			print ("RPCselfDestruct======> assistXPbonus="+assistXPbonus);
			
			
			if(assistXPbonus > xpEarned){
				assistXPbonus = xpEarned;
				print ("RPCselfDestruct======> assistXPbonus is GREATER than max .. RESET TO: "+assistXPbonus);
			}
			
			xpEarned = assistXPbonus;
			
			sdCar.damageICaused = 0;
			
			if(xpEarned < 10){
				print ("RPCselfDestruct======> You did not do enough damage to earn assist XP");
			}
			else{
				g.player.xpEarned += xpEarned;
				gameManager.informKillTexture(Mathf.FloorToInt(xpEarned*Game.xpCoef), "Assist");
			}
			
		}
			
		
		// Health drops to 0 on every receiver, whether or not XP was earned.
		sdCar.updateHealth(0);
			
	}
	
	//originally the 'applyDamage'
	void doDamage(ArrayList p){
		
		// p[1] is the target Car and p[2] its damage as a boxed float; p[0] is not read here.
		// Damage arrives negative, so subtracting it makes damageICaused grow.
		Car c2 = (Car)p[1];
		float dmg = (float)p[2];
		
		
		//also store it directly on the car (for assist/flag capturing)
		c2.damageICaused += -dmg;
		g.player.damageICausedSinceCapture += -dmg;
		
		// Armor scaling happens after the raw amount is recorded, so assist tallies use unarmored
		// damage while the RPC carries the scaled value.
		dmg *= c2.armorCoef;
		
		photonView.RPC("RPCdoDamage", PhotonTargets.All, g.player.nameID, c2.nameID, dmg, c2.health);
		
	}
	
	[RPC] void RPCdoDamage(string carName1, string carName2, float dmg, float newCar2health, PhotonMessageInfo info)
	{
		// Every client runs this. Only the victim's owner applies damage to a player car, and only
		// the master applies it to bots; each then broadcasts the new health and, at zero or
		// below, the kill, so every car has one authority.
		Car c1				= g.getCarNamed(carName1);
		Car c2				= g.getCarNamed(carName2);

		
		if(c1 == null || c2 == null)
		{
			print ("Warning:  a car is missing! -> "+c1+":"+c2);
			return;
		}
		
		// Every client queues the victim as the attacker gun's target, whoever applies the damage.
		c1.gun.queueTarget(c2);
		
		if(c2 == g.player && g.player.isActive)
		{
			g.player.addHealth(dmg);			
			photonView.RPC("RPCnewHealth", PhotonTargets.All, g.player.nameID, g.player.health);
			
			if(g.player.health <= 0)
			{
				photonView.RPC("RPCnewKill", PhotonTargets.All, c1.nameID, c2.nameID);
				
				// The kill counts for the team opposite the victim; a teamless player changes no
				// counter.
				if(g.player.teamName != string.Empty)
				{
					if(g.player.teamName == "red")
					{
						g.teamBlueKills++;
					}
					else if(g.player.teamName == "blue")
					{
						g.teamRedKills++;
					}
					
					g.updateTeamStats();
				}
				
				
			}
		}
		else if(c2.isBot && c2.isActive)// we are applying damage to a bot 
		{
			if(PhotonNetwork.isMasterClient)// masterclient handles damage to bots
			{
				c2.addHealth(dmg);			
				photonView.RPC("RPCnewHealth", PhotonTargets.All, c2.nameID, c2.health);
				
				if(c2.health <= 0)
				{
					photonView.RPC("RPCnewKill", PhotonTargets.All, c1.nameID, c2.nameID);
				}
			}
		}
		
	}
	
	
	[RPC] void RPCnewKill(string carNameKiller, string carNameKilled)
	{
		
		Car c1 = g.getCarNamed(carNameKiller);
		Car c2 = g.getCarNamed(carNameKilled);
		
		if(c1 == null || c2 == null)
		{
			print ("RPCnewKill:Warning:  a car is missing! -> "+c1+":"+c2);
			return;
		}
		
		
		
		// Incremented on every client so c1's kill count stays in step everywhere.
		c1.killsWon++;
		int c1NewXP = 0;	
		
		
		if(c1.teamName == g.player.teamName)//when a kill occurs, this function gets run by all connected players (not only the killer) - so we need this condition
		{
			
			gameManager.setMyCustomProp("killsWon", ""+g.player.killsWon);
			
			// Base XP is the victim's death value plus 5 per victim level, minus 3 per level the
			// local player is above the victim or plus 25 per level below; 100 + 5*4 = 120 against
			// a level-4 victim from level 6 gives 114.
			c1NewXP = c2.xpEarnedForDeath + c2.curLevel*5;
			
			int deltaLvl = g.player.curLevel - c2.curLevel;
			if(deltaLvl > 0)
			{
				c1NewXP -= 3*deltaLvl;
			}
			else if(deltaLvl < 0)
			{
				c1NewXP += -deltaLvl * 25;
			}
			
			//killstreak bonus (linear -max of 1000)
			int killStreakBonus = Mathf.Clamp(c2.killsWon*100, 0, 1000);
			c1NewXP += killStreakBonus;
			
			
			
			//award for capture chasing
			if(Game.arenaMode == "ctf")
			{
				Car teamFlagger = g.getTeamFlagger(g.player.teamName);
				
				if(teamFlagger != null && teamFlagger != g.player)
				{
					// In ctf, a kill within 2000 units of the team's flag carrier adds 0.2 per
					// unit closer plus 1.5 times the XP so far; 500 units and 120 XP adds 300 +
					// 180 = 480.
					float dist = Vector3.Distance(c2.tf.position, teamFlagger.tf.position);
					if(dist < 2000f)
					{
						int chaseAssistXP = Mathf.FloorToInt((2000f - dist)*0.2f);
						chaseAssistXP += Mathf.FloorToInt(c1NewXP*1.5f);
						
						if(c1 == g.player)
						{
							g.inform("You earned Assist Bonus: +"+chaseAssistXP+"XP");
						}
						
						c1NewXP += chaseAssistXP;
					}
				}
				
			}
			
			//timed assist kill bonus!
			if(c1NewXP > 0 && c2.secsSinceKilled < 100f)
			{
				c1NewXP = (int)(c1NewXP * (c2.secsSinceKilled * 0.01));
			}
			
			c2.secsSinceKilled = 0;

			
			//MINIMUM POINTS: 10		
			if(c1NewXP < 10){ 
				c1NewXP = 10;
			}
			
			if(c2.killedHoldingFlag){
				c1NewXP += Game.xpEarnedForKillingFlagHolder;
			}
			
			
			if(c1 != g.player)// AssistKill
			{
				// Teammates of the killer get only a share based on the damage they dealt to the
				// victim: XP times damage times 0.003, capped at the full XP and zeroed below 10.
				int assistXPbonus = Mathf.FloorToInt((float)c1NewXP*c2.damageICaused*0.003f);
				
				if(assistXPbonus > c1NewXP){
					assistXPbonus = c1NewXP;
				}
				
				
				c1NewXP = assistXPbonus;
				c2.damageICaused = 0;//restart counter
				
				if(c1NewXP < 10)
					c1NewXP = 0;
			}
			
			g.player.xpEarned += c1NewXP;
			
			
			string killType = "Kill";
			if(c1 != g.player)// AssistKill
			{
				killType = "Assist";
			}
			
			if(c1NewXP > 0)
				gameManager.informKillTexture(Mathf.FloorToInt(c1NewXP*Game.xpCoef), killType);
			
			// Cleared only on clients on the killer's team; other clients leave it unchanged.
			c2.killedHoldingFlag = false;
			
			if(c1 == g.player){
				print (""+"YOU killed "+c2+" EARNED: "+c1NewXP+"  holdingFlag:"+c2.killedHoldingFlag+"  NEW xpEarned TOTAL: "+g.player.xpEarned);
				
			}
			else{
				print (""+"YOU ASSIST-KILLED "+c2+" EARNED: "+c1NewXP+"  holdingFlag:"+c2.killedHoldingFlag+"  NEW xpEarned TOTAL: "+g.player.xpEarned);
				
			}

		}
	
		string msgKilled = c2.nickname+" was killed by "+c1.nickname+"!  +1 "+c1.teamName+" Team!";
		
		// The kill message shows on every client in battle mode, including those outside the
		// killer's team.
		if(g.mode == "battle"){
			g.inform(msgKilled, 2);
		}
	}
	
	
	[RPC] void RPCnewHealth(string carName, float newHealth)
	{
		Car c1 = g.getCarNamed(carName);
		if(c1 == null)
		{
			print ("RPCnewHealth:Warning:  a car is missing! -> "+c1);
			return;
		}
		
		// The sender's own player is skipped because RPCdoDamage already applied its damage and
		// counted the team kill; other clients copy the health here and count the kill.
		if(c1 != g.player)
		{
			c1.updateHealth(newHealth);
			
			if(newHealth <= 0){	// 'car' has died
				if(c1.teamName == "red"){ 
					g.teamBlueKills++;
				}
				else if(c1.teamName == "blue"){ 
					g.teamRedKills++;
				}
				
				g.updateTeamStats();
			}
			
		}
		
	}
	
	
	void RPCsendDbMsg(string txt){
		// Each receiver logs the text together with the sender reported by PhotonMessageInfo.
		photonView.RPC("SendDebugMessage", PhotonTargets.All, txt);
	}
	
	[RPC] void SendDebugMessage(string text, PhotonMessageInfo info) {
		Debug.Log("["+info.sender+"] "+text);
	}
	
	
	 /// <summary>
	 /// These targets are written by OnPhotonSerializeView on remote copies and read each frame in
	 /// Update.
	 /// </summary>
	 Vector3 correctPlayerPos = Vector3.zero;	//We lerp towards this player position
	 Quaternion correctPlayerRot = Quaternion.identity;
	 
	 float correctThrottle;
	 float correctSteer;
	 
	 Vector3 correctAimPos = Vector3.zero;

	bool correctTurboActive;

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// The early return applies when writing and when reading alike. The read order must match
		// the write order exactly: position, rotation, velocity, throttle, steer, aim, turbo.
		if(car.carTypeNum == 0 || !car.isActive)//no crash 
			return;
			
		if (stream.isWriting)
		{
			//We own this player: send the others our data
			stream.SendNext(this.transform.position);			
			stream.SendNext(this.transform.rotation);
			stream.SendNext(this.rigidbody.velocity);
			stream.SendNext(car.throttle);		
			stream.SendNext(car.steer);
			
			stream.SendNext(gun.aimPos);
			
			stream.SendNext(car.turboActive);
		}
		else
		{
			
			Vector3 receivePosition = (Vector3)stream.ReceiveNext();
			Quaternion receiveRotation = (Quaternion)stream.ReceiveNext();
			// Velocity goes to the rigidbody at once, while position and rotation are only stored
			// and blended in Update.
			this.rigidbody.velocity = (Vector3)stream.ReceiveNext();
			correctThrottle = (float)stream.ReceiveNext();
			correctSteer = (float)stream.ReceiveNext();
			correctAimPos = 		 (Vector3)stream.ReceiveNext();
			correctTurboActive  =   (bool)stream.ReceiveNext();
			
			correctPlayerPos = receivePosition;			
			correctPlayerRot = receiveRotation;
		
		}
	}
	
	
	
	
	void Update()
	{
		if(car.carTypeNum == 0)//no crash 
			return;
		
		if(!car.isActive)
		{
			// Only the stored target changes; the transform is moved in the block below, and only
			// while the car is active.
			correctPlayerPos.y = 999999;//flyaway
		}
		
		if (!photonView.isMine && car.isActive && car.cHideMe == 0)
		{
			//update remote player (smooth this, this looks good, at the cost of some accuracy)
			if(Vector3.Distance(transform.position, correctPlayerPos) < 20){
				transform.position 	= Vector3.Lerp(transform.position, 	correctPlayerPos, Time.deltaTime * 5);
			}else{
				transform.position 	= correctPlayerPos;
			}
			
			if(Quaternion.Angle(transform.rotation, correctPlayerRot) < 15){
				transform.rotation 	= Quaternion.Lerp(transform.rotation,correctPlayerRot, Time.deltaTime * 10);
			}else{
				transform.rotation 	= correctPlayerRot;
			}
		
			car.throttle		= correctThrottle;
			// The received turbo state goes into muTurboActive, not turboActive.
			car.muTurboActive			= correctTurboActive;
			car.steer		= correctSteer;
			if(gun != null)
				gun.aimPos = correctAimPos;
		
			// The nametag is rebuilt every frame from the current nickname and level.
			nametag.text = car.nickname+" - "+car.curLevel;
			
		}			
		
	}
}
