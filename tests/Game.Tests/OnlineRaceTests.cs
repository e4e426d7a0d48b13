using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace GameTests
{
	/// <summary>The online race on the example's "Medieval" track: GameManagerRace and the cars' NetCar.</summary>
	public class OnlineRaceTests : SceneTest, IDisposable
	{
		/// <summary>
		/// The scene's Game as Online.Race returns it; tests read the player car, mode and clock
		/// through it.
		/// </summary>
		Game g;
		/// <summary>
		/// Looked up by type after each load, so it is null when the loaded scene has no
		/// GameManagerRace.
		/// </summary>
		GameManagerRace gm;

		/// <summary>
		/// The base constructor has already run at this point, so Online starts clean on top of a
		/// freshly reset engine.
		/// </summary>
		public OnlineRaceTests() { Online.Reset(); }

		/// <summary>
		/// xUnit disposes through IDisposable, which reaches this explicit method; the plain
		/// Dispose() call binds to SceneTest's public one, which resets the engine and deletes the
		/// prefs file after Online is cleared.
		/// </summary>
		void IDisposable.Dispose() { Online.Reset(); Dispose(); }

		/// <summary>
		/// With no arguments it hosts a room named "race"; passing host false tries to join the
		/// named room instead.
		/// </summary>
		void Race(string room = "race", bool host = true)
		{
			g = Online.Race(room, host);
			gm = UnityEngine.Object.FindObjectOfType(typeof(GameManagerRace)) as GameManagerRace;
		}

		/// <summary>
		/// The countdown must reach "race" within the bound of 400 given to Online.Until, or the
		/// test fails here before its own checks.
		/// </summary>
		void ToTheStart()
		{
			Race();
			Assert.True(Online.Until(() => g.mode == "race", 400));
			Frames(1); // the bots start
		}

		// The track with no room (not connected): cars made in it are not this client's.
		void Offline(string room = "elsewhere")
		{
			// The splash scene is skipped: setting the mode and room name and loading the track
			// index directly starts the race scene without a network connection.
			Scenes.RegisterAll();
			Game.multiplayerMode = "race";
			MainMenu.pRoomName = room;
			Engine.LoadScene(Scenes.MedievalIndex);
			Frames(1);
		}

		static Car OtherCar(Vector3 position)
		{
			// The car is instantiated outside Photon, so its NetCar sees no owner and it behaves
			// as another client's car.
			return ((GameObject)UnityEngine.Object.Instantiate(Scenes.CarPrefab(3), position, Quaternion.identity)).GetComponent<Car>();
		}

		/// <summary>
		/// Matches whole recorded lines of the last GUI pass, such as "label: GET READY!" or
		/// "button: RETURN TO LOBBY".
		/// </summary>
		static bool Shown(string line) { return GUI.LastPass.Contains(line); }

		// The bots as startBots makes them, in prefab order.
		static Car[] Bots()
		{
			// Sorting by carName gives a stable order: index 0 is the Car2 bot, and index 3 is
			// "Car5 Bot", as the self-destruct message below shows.
			return GameObject.FindGameObjectsWithTag("enemy").Select(o => o.GetComponent<Car>()).OrderBy(c => c.carName).ToArray();
		}

		/// <summary>
		/// Every RPC in these tests goes out through the player car's view.
		/// </summary>
		PhotonView View { get { return g.player.GetComponent<PhotonView>(); } }

		// ---- 12. Online race ----

		[Fact]
		public void HostedRaceSpawnsTheCarCountsDownAndStartsWithBots()
		{
			// Web serves accounts and records each posted body per script name, so web.Sent can
			// count posts.
			using (Web web = new Web())
			{
				Scenes.RegisterAll();
				Engine.LoadScene(Scenes.SplashIndex);
				Frames(2);
				// Logged in, named bob and on car 2, the client types the room name and clicks
				// Host; three frames are enough to load Medieval and create the room.
				phpLogin.logged = true;
				PhotonNetwork.playerName = "bob";
				Game.chosenCarNum = 2;
				GUI.QueueText("Room name", "Fast");
				GUI.QueueClick("Host");
				Frames(3);

				Assert.Equal("Medieval", Application.loadedLevelName);
				Assert.Equal("Fast", PhotonNetwork.room.name);
				Assert.True(PhotonNetwork.isMasterClient);
				Hashtable listed = PhotonNetwork.GetRoomList()[0].customProperties;
				// The public listing carries exactly these three keys; curMode lives only in the
				// room's own properties.
				Assert.Equal(new[] { "countdownToRace", "levelName", "netVersion" }, listed.Keys.Cast<string>().OrderBy(k => k));
				Assert.Equal("Medieval", listed["levelName"]);
				Assert.Equal("countdown", PhotonNetwork.room.customProperties["curMode"]);
				// Before finishing, rankWon is published as the string "999".
				Assert.Equal("999", PhotonNetwork.player.customProperties["rankWon"]);

				g = UnityEngine.Object.FindObjectOfType(typeof(Game)) as Game;
				Car me = g.player;
				Assert.Equal("Car2", me.carName);
				Assert.Equal("Player", me.gameObject.tag);
				// 2 above the first point, and one slot (12) right for the one player in the room
				Vector3 grid = ((Point)Game.paths.points[0]).position + Vector3.up * 2 + me.transform.right * 12;
				// A tolerance of 0.01 absorbs float error in the grid sum.
				Assert.True(Vector3.Distance(grid, me.raceStartPos) < 0.01f);
				Assert.Equal(6, Game.totalTimeRaceCountdown); // alone: 6 s
				Assert.True(Shown("label: GET READY!"));

				Assert.True(Online.Until(() => g.mode == "race", 400));
				// Time.time counts from the engine reset, so race mode has to arrive between 5 and
				// 5.5 s of engine time.
				Assert.InRange(Time.time, 5f, 5.5f);
				Car[] bots = Bots();
				// One bot for each of cars 2 to 6, named after its car with " Bot" appended.
				Assert.Equal(new[] { "Car2 Bot", "Car3 Bot", "Car4 Bot", "Car5 Bot", "Car6 Bot" }, bots.Select(b => b.nickname));
				Assert.All(bots, b => Assert.True(b.isBot && b.isRaceBot && b.rankWon == 999));
				Assert.Equal(5, bots.Select(b => b.nameID).Distinct().Count()); // each bot under its own id
				// Total racers are the one player plus the five bots.
				Assert.Equal(6, Game.totalRacers);
				Assert.Equal("race", PhotonNetwork.room.customProperties["curMode"]);
			}
		}

		[Fact]
		public void CountdownRunsFlagGirlLightsAndBanner()
		{
			Race();
			Stoplight lights = UnityEngine.Object.FindObjectOfType(typeof(Stoplight)) as Stoplight;
			Assert.True(lights.isFlagGirlActive); // at 6 s left, so at once
			Assert.False(lights.isActive);
			// The room property holds whole seconds left: 5 right after hosting.
			Assert.Equal(5, PhotonNetwork.room.customProperties["countdownToRace"]);
			Frames(1);
			// One frame later the clock label shows the same 5 s as "0:05".
			Assert.Equal("0:05", g.clockTxt.text);
			Assert.True(Shown("label: GET READY!"));

			Assert.True(Online.Until(() => lights.isActive, 300));
			// The lights must switch on within the first few hundredths of a second after 3 s
			// left, and the banner goes away at the same time.
			Assert.InRange(g.curTimeLeft, 2.97, 3.0); // lights at 3 s left
			Assert.Equal("red", lights.lightState);
			Assert.False(Shown("label: GET READY!"));
			Assert.True(Online.Until(() => g.mode == "race", 300));
			// At race start the published countdown reaches 0.
			Assert.Equal(0, PhotonNetwork.room.customProperties["countdownToRace"]);
		}

		[Fact]
		public void MasterStoresTheCountdownStartUnderStartTimeRaceCountdown()
		{
			Race();
			Frames(10);
			// The master's countdown finds no start time yet: it takes network time and publishes it.
			g.startTimeRaceCountdown = 0;
			PhotonNetwork.room.customProperties["startTimeRaceCountdown"] = 0.0;
			// CallMethod invokes the method by name, so it works even though startRaceCountdown is
			// not public.
			Engine.CallMethod(gm, "startRaceCountdown");
			Assert.True(g.startTimeRaceCountdown > 0);
			Assert.Equal(g.startTimeRaceCountdown, PhotonNetwork.room.customProperties["startTimeRaceCountdown"]);
			// The start time is published only under startTimeRaceCountdown, never under a plain
			// startTime key.
			Assert.False(PhotonNetwork.room.customProperties.ContainsKey("startTime"));
		}

		[Fact]
		public void ANonMasterClientStartsItsCarTwoSecondsAfterTheMaster()
		{
			Race();
			Frames(10);
			// PhotonPlayer's constructor is not public; this builds player 2 through reflection.
			PhotonPlayer other = (PhotonPlayer)Activator.CreateInstance(typeof(PhotonPlayer), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { 2 }, null);
			// Setting Room's private master field makes the local client a non-master for the rest
			// of the countdown.
			typeof(Room).GetField("master", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(PhotonNetwork.room, other);
			Assert.True(Online.Until(() => g.mode == "race", 600));
			// Start plus total minus network time is the time left when race mode begins; a value
			// between -1.1 and -1.0 means the car started just over 1 s after the countdown ended.
			Assert.InRange(g.startTimeRaceCountdown + Game.totalTimeRaceCountdown - PhotonNetwork.time, -1.1, -1.0); // below -1 s left
		}

		[Fact]
		public void FinishRanksPostsHonorPointsOnceShowsResultsAndReturnsToLobby()
		{
			using (Web web = new Web())
			{
				// The server account starts at 100 honor points; the post below must raise it.
				web.Account("bob", "secret", 100);
				phpLogin.formLogin = "bob";
				PhotonNetwork.playerName = "bob";
				ToTheStart();
				// Holding throttle drives the car around until it finishes.
				Engine.HoldKey("up", 1500);
				// Waits for all three at once: a rank, exactly one post, and the total the server
				// sent back.
				Assert.True(Online.Until(() => g.player.rankWon != 0 && web.Sent("playerUpdate.php").Count == 1 && phpLogin.honorPoints != 0, 1500));
				Assert.Equal("finish", g.mode);

				// With 6 racers, rank 2 gives (6 - 2 + 1) * 10 = 50 points.
				int rank = g.player.rankWon, points = (Game.totalRacers - rank + 1) * 10;
				Assert.Equal("" + rank, PhotonNetwork.player.customProperties["rankWon"]);
				// The post carries only this race's points, not the new total.
				Assert.Equal(new[] { "hash=YOUR_HASH_HERE&login=bob&honorPoints=" + points }, web.Sent("playerUpdate.php"));
				Assert.Equal(100 + points, phpLogin.honorPoints); // the server's new total
				Assert.Equal(Game.calcLevel(100 + points), phpLogin.curLevel);

				g.player.GetComponent<NetCar>().addMyHonorPoints(); // once per race
				// The result is ignored; this only leaves time for a second post to appear.
				Online.Until(() => web.Sent("playerUpdate.php").Count > 1, 50, 300);
				Assert.Single(web.Sent("playerUpdate.php"));

				Assert.True(Online.Until(() => Shown("button: RETURN TO LOBBY"), 100));
				// The row number counts cars sorted ahead, unfinished ones with rankWon 0 too.
				Assert.Contains(GUI.LastPass, l => l.StartsWith("label: #") && l.EndsWith(". bob:"));
				// The finish time shows in the clock format with its extra precision flag.
				Assert.True(Shown("label: " + Game.getClockTxt((float)g.player.rankWonElapsedTime, true)));
				GUI.QueueClick("RETURN TO LOBBY");
				Frames(3);
				// Leaving goes back to the splash scene and out of the room.
				Assert.Equal("Splash", Application.loadedLevelName);
				Assert.Null(PhotonNetwork.room);
			}
		}

		[Fact]
		public void RankPointsFollowRankAndRacers()
		{
			// A bare scene, index 2 named Medieval, with just a GameManagerRace on a "Photon"
			// object; rank points need nothing else.
			Scene(2, "Medieval", () => gm = Make("Photon").AddComponent<GameManagerRace>());
			Game.totalRacers = 4;
			Assert.Equal(40, gm.getMyRankPointsEarned(1)); // (4-1+1)*10
			Assert.Equal(10, gm.getMyRankPointsEarned(4));
			Assert.Equal(0, gm.getMyRankPointsEarned(0));  // not ranked
			Assert.Equal(0, gm.getMyRankPointsEarned(6));  // (4-6+1)*10 < 0
			Game.totalRacers = 12;
			// (12 - 7 + 1) * 10 = 60.
			Assert.Equal(60, gm.getMyRankPointsEarned(7));
			Assert.Equal(0, gm.getMyRankPointsEarned(8));  // at maxPlayers
		}

		[Fact]
		public void ResultsListFinishersByRankAndSkipTheUnfinished()
		{
			PhotonNetwork.playerName = "bob";
			ToTheStart();
			Car[] b = Bots();
			int[] ranks = { 3, 1, 5, 4 };   // the last bot has not finished
			// Times are 60 + rank, so the rank 1 bot has 61 s, shown below as 1:01.00.
			for (int i = 0; i < ranks.Length; i++) { b[i].rankWon = ranks[i]; b[i].rankWonElapsedTime = 60 + ranks[i]; }
			b[1].xpEarned = 30;
			b[1].killsWon = 2;
			g.player.rankWon = 2;
			g.player.rankWonElapsedTime = 61.5;
			// Fills sortedPlayerListResults with one dictionary per car, holding name and isPlayer
			// among other fields; the unfinished bot (rank 0) ends up last as #6.
			gm.sortThePlayerList();
			Assert.Equal(new[] { "#1. Car3 Bot:", "#2. bob:", "#3. Car2 Bot:", "#4. Car5 Bot:", "#5. Car4 Bot:", "#6. Car6 Bot:" },
				gm.sortedPlayerListResults.Select(r => (string)r["name"]));
			Assert.True((bool)gm.sortedPlayerListResults[1]["isPlayer"]);

			g.mode = "finish";
			Frames(1);
			// Takes the labels that follow the results background until the first non-label line.
			List<string> rows = GUI.LastPass.SkipWhile(l => l != "texture: bgResultsRace").Skip(1).TakeWhile(l => l.StartsWith("label")).ToList();
			// Each row has five labels, beginning with the name and the time; this row also shows
			// the bot's 2 kills and +30 xp.
			Assert.Equal(new[] { "label: #1. Car3 Bot:", "label: 1:01.00", "label: 2", "label: +30", "label: 1" }, rows.Take(5));
			// 5 finished rows of 5 labels each make 25.
			Assert.Equal(25, rows.Count); // five finishers; the unfinished one is left off
			// The fifth row starts at label index 4 * 5 = 20.
			Assert.Equal("label: #5. Car4 Bot:", rows[20]);
		}

		[Fact]
		public void InactiveRacerIsWarnedThenLoggedOut()
		{
			ToTheStart();
			// One key press counts as activity and stamps timeOfLastActivity with this frame's
			// time.
			Engine.PressKey("up");
			Frames(1);
			// A 2 s idle limit keeps the wait short.
			gm.inactivityLogout = 2;
			float active = g.player.timeOfLastActivity;
			Assert.Equal(Time.time, active);
			List<string> warnings = new List<string>();
			Assert.True(Online.Until(() =>
			{
				// Checks g for null because the scene change destroys it; each distinct warning
				// text is kept once, in the order it appears.
				if (g != null && g.lastInformMsg.StartsWith("[INACTIVE]") && !warnings.Contains(g.lastInformMsg)) warnings.Add(g.lastInformMsg);
				return Application.loadedLevelName == "Splash";
			}, 800));
			// The warnings count down from 10 to 1, once per second.
			Assert.Equal(Enumerable.Range(1, 10).Reverse().Select(n => "[INACTIVE] You will be logged out in:" + n), warnings);
			Assert.InRange(Time.time - active, 12f, 12.2f); // 2 s, then 10 s of warnings
			Assert.Null(PhotonNetwork.room);
		}

		[Fact]
		public void RoomProblemsGoBackToSplash()
		{
			Offline(null);                // no room chosen
			Assert.Equal("Splash", Application.loadedLevelName);

			// Joining a room that does not exist fails, which should log the failure and load the
			// splash scene.
			Race("nowhere", host: false); // no such room to join
			Frames(1);
			Assert.Equal("Splash", Application.loadedLevelName);
			Assert.True(Logged("GameManager:OnPhotonJoinRoomFailed"));
		}

		// ---- 13. Network car ----

		[Fact]
		public void NetCarsTakeTagsAndNamesFromTheirViews()
		{
			// The default room "elsewhere" is never joined, so nothing here is connected.
			Offline();
			Car other = OtherCar(Vector3.zero); // a car of another client
			Assert.Equal("enemy", other.gameObject.tag);
			Assert.Equal("Bot", other.nickname);
			Assert.True(other.isNetEnemy && !other.isPlayer);
			// The other client's car gets an empty nametag until a stream update arrives.
			Assert.Equal("", other.transform.Find("Nametag").GetComponent<TextMesh>().text);

			PhotonNetwork.playerName = "bob";
			phpLogin.formLogin = "bob";
			phpLogin.honorPoints = 300;
			PlayerPrefs.SetInt("bob.1.1", 2); // two speed upgrades, sent in the player's properties
			Race();
			Car me = g.player;
			// The object name is the prefab clone name with the view id 1001 appended, and nameID
			// is that id alone.
			Assert.Equal("Car1(Clone)1001", me.gameObject.name);
			Assert.Equal("1001", me.nameID);
			Assert.Equal("Player", me.gameObject.tag);
			Assert.Equal("bob", me.nickname);
			Assert.True(me.isPlayer && !me.isNetEnemy);
			Assert.Equal(3, me.curLevel);   // from honorPoints 300
			Assert.Equal(132, me.topSpeed); // 120 + 2 * 6

			Car bot = OtherCar(Vector3.zero); // a car with no owner, as a bot's or the scene's
			bot.assignLevel(300);
			// A null info stands for an instantiation with no owner; the level is then set from 0
			// xp, overriding the level assigned above.
			Engine.CallMethod(bot.GetComponent<NetCar>(), "OnPhotonInstantiate", new object[] { null });
			Assert.Equal(1, bot.curLevel);    // no owner's honorPoints: level 0 xp
		}

		[Fact]
		public void KillXpRules()
		{
			ToTheStart();
			Car[] b = Bots();
			// Sends one kill by the player and returns the XP it gained.
			Func<Car, int> kill = victim =>
			{
				int before = g.player.xpEarned;
				View.RPC("RPCnewKill", PhotonTargets.All, g.player.nameID, victim.nameID);
				return g.player.xpEarned - before;
			};
			Assert.Equal(55, kill(b[0]));    // 50 for the death + 5 per victim level
			Assert.Equal(1, g.player.killsWon);
			Assert.Equal("1", PhotonNetwork.player.customProperties["killsWon"]);
			Frames(1);
			Assert.True(Shown("label: +55xp"));

			g.player.assignLevel(300);        // 2 levels above the victim: -3 each
			b[1].killsWon = 12;               // streak bonus 100 a kill, at most 1000
			// 55, minus 3 for each of 2 levels (6), plus the streak bonus min(12 * 100, 1000)
			// gives 1049.
			Assert.Equal(55 - 6 + 1000, kill(b[1]));
			g.player.assignLevel(0);
			b[2].assignLevel(300);            // victim 2 levels above: +25 each
			b[2].killedHoldingFlag = true;    // +100
			// The victim is level 3: 50 for the death, 5 * 3 = 15, 2 levels above at 25 each makes
			// 50, and 100 for the flag.
			Assert.Equal(50 + 15 + 50 + 100, kill(b[2]));
			Frames(50);                       // killed again within 100 s: scaled by the seconds since, at least 10
			// The second kill of this victim comes 50 frames later, and the scaled award bottoms
			// out at the floor of 10.
			Assert.Equal(10, kill(b[0]));
			Assert.Equal(4, g.player.killsWon);
		}

		[Fact]
		public void AssistXpFromDamageDone()
		{
			ToTheStart();
			Car[] b = Bots();
			// Runs one action and returns the player's XP gained by it.
			Func<System.Action, int> gain = act => { int before = g.player.xpEarned; act(); return g.player.xpEarned - before; };
			b[0].teamName = "";  // another racer: kills by it count as assists for the damage I did
			b[1].damageICaused = 100;
			// 55 * 100 * 0.003 = 16.5, which comes out as 16.
			Assert.Equal(16, gain(() => View.RPC("RPCnewKill", PhotonTargets.All, b[0].nameID, b[1].nameID))); // 55 * 100 * 0.003
			Assert.Equal(0f, b[1].damageICaused);
			b[2].damageICaused = 10;  // 155 (with the flag) * 10 * 0.003 = 4: too little, yet the flag holder is reset
			b[2].killedHoldingFlag = true;
			Assert.Equal(0, gain(() => View.RPC("RPCnewKill", PhotonTargets.All, b[0].nameID, b[2].nameID)));
			Assert.False(b[2].killedHoldingFlag);
			b[3].damageICaused = 1000;
			Assert.Equal(0, gain(() => View.RPC("RPCnewKill", PhotonTargets.All, b[1].nameID, b[3].nameID))); // killer of team "bot"

			// Another racer's car self-destructs.
			b[3].damageICaused = 1000; // capped at the kill's 55
			// The victim's full 55 base, not 1000 * 0.003 = 3, is paid: the award is capped at the
			// kill's value.
			Assert.Equal(55, gain(() => View.RPC("RPCselfDestruct", PhotonTargets.All, b[3].nameID, "self-destructed")));
			Assert.False(b[3].isActive);
			Assert.Equal("Car5 Bot self-destructed", g.lastInformMsg);
			b[4].damageICaused = 50;   // too little: no XP, but the car still dies
			Assert.Equal(0, gain(() => View.RPC("RPCselfDestruct", PhotonTargets.All, b[4].nameID, "self-destructed")));
			Assert.False(b[4].isActive);
			// b[2]'s damage was cleared by the earlier assist, so its death pays nothing.
			Assert.Equal(0, gain(() => View.RPC("RPCselfDestruct", PhotonTargets.All, b[2].nameID, "self-destructed")));
			Assert.False(b[2].isActive);
		}

		[Fact]
		public void DamageAndHealthGoThroughTheMaster()
		{
			ToTheStart();
			Car[] b = Bots();
			b[0].armorCoef = 0.5f;
			// The argument list is attacker, victim and a negative amount.
			g.player.gameObject.SendMessage("doDamage", new ArrayList { g.player, b[0], -30f });
			// 100 - 30 * 0.5 = 85.
			Assert.Equal(85f, b[0].health);          // halved by armor
			Assert.Equal(30f, b[0].damageICaused);   // counted before armor
			Assert.Equal(30f, g.player.damageICausedSinceCapture);

			// The arguments are attacker id, victim id, amount and a trailing 0; the player loses
			// 20.
			View.RPC("RPCdoDamage", PhotonTargets.All, b[1].nameID, g.player.nameID, -20f, 0f);
			Assert.Equal(80f, g.player.health);
			View.RPC("RPCnewHealth", PhotonTargets.All, g.player.nameID, 10f); // own health is kept
			Assert.Equal(80f, g.player.health);
			View.RPC("RPCnewHealth", PhotonTargets.All, b[2].nameID, 40f);
			Assert.Equal(40f, b[2].health);
			b[3].teamName = "red";
			// Health 0 on a red car deactivates it and adds a kill for blue.
			View.RPC("RPCnewHealth", PhotonTargets.All, b[3].nameID, 0f);
			Assert.False(b[3].isActive);
			Assert.Equal(1, g.teamBlueKills);

			// 150 damage is enough to destroy b[1], so the player is credited with a kill worth
			// the base 55 XP.
			g.player.gameObject.SendMessage("doDamage", new ArrayList { g.player, b[1], -150f });
			Assert.False(b[1].isActive);
			Assert.Equal(1, g.player.killsWon);
			Assert.Equal(55, g.player.xpEarned);
		}

		[Fact]
		public void FinishRanksAndTheirInformLines()
		{
			ToTheStart();
			Car[] b = Bots();
			string[] lines = new string[5];
			int[] ranks = { 1, 2, 3, 11, 4 };
			for (int i = 0; i < 5; i++)
			{
				// Each inform carries a rank and a time of 30 + i and sets the inform line.
				View.RPC("RPCrankWonInform", PhotonTargets.All, b[i].nameID, ranks[i], 30.0 + i);
				lines[i] = g.lastInformMsg;
			}
			Assert.Equal(new[] { "Car2 Bot finished 1st place!", "Car3 Bot finished 2nd place!", "Car4 Bot finished 3rd place!",
				"Car5 Bot finished 11th place!", "Car6 Bot finished 4th place!" }, lines);
			// rankCount follows the highest rank seen so far, 11.
			Assert.Equal(11, Game.rankCount);
			Assert.Equal(33.0, b[3].rankWonElapsedTime);

			// The master ranks a claimed time; one more than 3 s before its own clock takes its clock.
			g.elapsedTime = 40;
			// 36.5 is more than 3 s before the master's 40, so the master's clock is used; the
			// rank is the next one, 12.
			View.RPC("RPCrankWon", PhotonTargets.MasterClient, b[0].nameID, 36.5);
			Assert.Equal(12, b[0].rankWon);
			Assert.Equal(40.0, b[0].rankWonElapsedTime);
			// 37.5 is within 3 s of 40, so the claimed time is kept.
			View.RPC("RPCrankWon", PhotonTargets.MasterClient, b[1].nameID, 37.5);
			Assert.Equal(37.5, b[1].rankWonElapsedTime);
			gm.prevRankTime = 37;  // not after the previous finisher: just before it
			View.RPC("RPCrankWon", PhotonTargets.MasterClient, b[2].nameID, 38.0);
			// 37 - 0.1 = 36.9, compared to 6 decimal places.
			Assert.Equal(36.9, b[2].rankWonElapsedTime, 6);
			// Three more finishers after 11 bring it to 14.
			Assert.Equal(14, Game.rankCount);
		}

		[Fact]
		public void ShowFireIsRelayedToOtherCarsNearTheCamera()
		{
			ToTheStart();
			Car[] b = Bots();
			Func<Car, int> fire = car =>
			{
				// Only b[1] is put far from the camera.
				car.distToCam = car == b[1] ? 1000 : 10;
				// The result is counted as new Rocket objects.
				int before = UnityEngine.Object.FindObjectsOfType(typeof(Rocket)).Length;
				g.player.gameObject.SendMessage("showFire", new ArrayList { car });
				return UnityEngine.Object.FindObjectsOfType(typeof(Rocket)).Length - before;
			};
			Assert.Equal(1, fire(b[0]));
			Assert.Equal(0, fire(b[1]));     // too far from the camera
			Assert.Equal(0, fire(g.player)); // my own shots are already shown
		}

		// PhotonStream has no public constructor: the tests make the streams the network would.
		static readonly FieldInfo streamData = typeof(PhotonStream).GetField("data", BindingFlags.Instance | BindingFlags.NonPublic);

		/// <summary>
		/// Uses the nonpublic constructor with the writing flag, then preloads the private data
		/// list so a reading stream yields these values in order.
		/// </summary>
		static PhotonStream Stream(bool writing, params object[] data)
		{
			PhotonStream s = (PhotonStream)Activator.CreateInstance(typeof(PhotonStream), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { writing }, null);
			((List<object>)streamData.GetValue(s)).AddRange(data);
			return s;
		}

		[Fact]
		public void SyncStreamSendsMyCarAndMovesOthers()
		{
			// A car of another client: its state comes in on the stream and it follows.
			Offline();
			// Placed 2 above the first path point, as on the start grid.
			Car other = OtherCar(((Point)Game.paths.points[0]).position + Vector3.up * 2);
			Frames(1);
			Vector3 far = other.transform.position + new Vector3(0, 0, 30);
			Quaternion turned = Quaternion.Euler(new Vector3(0, 90, 0));
			// The stream order is position, rotation, velocity, throttle, steer, aim position and
			// turbo.
			Engine.CallMethod(other.GetComponent<NetCar>(), "OnPhotonSerializeView",
				Stream(false, far, turned, new Vector3(0, 0, 3), 0.5f, -0.25f, Vector3.one, true), null);
			Frames(1);
			// The target is 30 units away, so the car jumps to it instead of blending there.
			Assert.True(Vector3.Distance(far, other.transform.position) < 0.1f); // far off: jumps there
			Assert.True(Quaternion.Angle(turned, other.transform.rotation) < 1);
			Assert.Equal(0.5f, other.throttle);
			Assert.Equal(-0.25f, other.steer);
			Assert.Equal("Bot - 1", other.transform.Find("Nametag").GetComponent<TextMesh>().text);

			// Second half: the client's own car writing its state.
			ToTheStart();
			NetCar mine = g.player.GetComponent<NetCar>();
			PhotonStream sent = Stream(true);
			Engine.CallMethod(mine, "OnPhotonSerializeView", sent, null);
			// Writing sends the same seven values, in the order that reading expects.
			Assert.Equal(new object[] { g.player.transform.position, g.player.transform.rotation, g.player.GetComponent<Rigidbody>().velocity,
				g.player.throttle, g.player.steer, g.player.gun.aimPos, g.player.turboActive }, (List<object>)streamData.GetValue(sent));
			g.player.explode();
			sent = Stream(true);
			Engine.CallMethod(mine, "OnPhotonSerializeView", sent, null);
			Assert.Empty((List<object>)streamData.GetValue(sent)); // a wreck sends nothing
		}
	}
}
