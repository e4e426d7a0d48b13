using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

namespace GameTests
{
	/// <summary>
	/// The game-server stand-in on a free port of 127.0.0.1, reached through a small recorder that notes
	/// each request (endpoint and form) and passes it on. The game's WWW goes there through
	/// HttpClient.DefaultProxy. Down: nothing listens, so every request fails.
	/// </summary>
	sealed class Web : IDisposable
	{
		readonly IWebProxy savedProxy = HttpClient.DefaultProxy;
		readonly HttpListener recorder = new HttpListener();
		readonly List<string> sent = new List<string>();
		readonly int serverPort = FreePort();
		GameServerHost server;

		public Web(bool up = true)
		{
			int port = FreePort();
			if (up)
			{
				server = new GameServerHost(serverPort);
				server.Start();
				recorder.Prefixes.Add("http://+:" + port + "/");
				recorder.Start();
				new Thread(Record) { IsBackground = true }.Start();
			}
			HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
			// The first request of a run is slow (~1 s): made here, it does not eat into a test's frames.
			if (up) using (HttpClient client = new HttpClient()) client.GetAsync("http://games.example/").Wait();
		}

		static int FreePort()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		void Record()
		{
			using (HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }))
				while (true)
				{
					HttpListenerContext ctx;
					try { ctx = recorder.GetContext(); } catch (Exception) { return; }
					try
					{
						string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
						string path = ctx.Request.Url.AbsolutePath;
						HttpResponseMessage r = client.PostAsync("http://127.0.0.1:" + serverPort + path,
							new StringContent(body, Encoding.UTF8, "application/x-www-form-urlencoded")).Result;
						lock (sent) sent.Add(path.Substring(path.LastIndexOf('/') + 1) + "?" + body);
						byte[] answer = r.Content.ReadAsByteArrayAsync().Result;
						ctx.Response.StatusCode = (int)r.StatusCode;
						ctx.Response.OutputStream.Write(answer, 0, answer.Length);
						ctx.Response.Close();
					}
					catch (Exception) { try { ctx.Response.Abort(); } catch (Exception) { } }
				}
		}

		/// <summary>The url-encoded forms posted to that endpoint and answered by the server so far.</summary>
		public List<string> Sent(string endpoint)
		{
			lock (sent) return sent.Where(s => s.StartsWith(endpoint + "?")).Select(s => s.Substring(endpoint.Length + 1)).ToList();
		}

		/// <summary>Posts straight to the server, as another client would.</summary>
		public string Post(string endpoint, string form)
		{
			using (HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }))
				return client.PostAsync("http://127.0.0.1:" + serverPort + "/games/Racing/php/" + endpoint,
					new StringContent(form, Encoding.UTF8, "application/x-www-form-urlencoded")).Result.Content.ReadAsStringAsync().Result;
		}

		/// <summary>An account on the server with that many honor points.</summary>
		public void Account(string login, string password, int honorPoints = 0)
		{
			Post("playerLogin2.php", "hash=YOUR_HASH_HERE&guiMode=newAccount&formLogin=" + login + "&formPassword=" + password);
			if (honorPoints != 0) Post("playerUpdate.php", "hash=YOUR_HASH_HERE&login=" + login + "&honorPoints=" + honorPoints);
		}

		public void Stop()
		{
			if (server != null) { recorder.Close(); server.Stop(); server = null; }
		}

		public void Dispose()
		{
			Stop();
			HttpClient.DefaultProxy = savedProxy;
		}
	}

	/// <summary>Statics the online scripts keep between scenes, put back to a first start.</summary>
	static class Online
	{
		public static void Reset()
		{
			phpLogin.loggedWithIP = ""; phpLogin.isGuest = false; phpLogin.lockForms = false;
			phpLogin.honorPoints = 0; phpLogin.initXP = 0; phpLogin.formLogin = ""; phpLogin.formPassword = "";
			phpLogin.curLevel = 0; phpLogin.curRank = 0; phpLogin.xp = 0;
			Game.login = ""; Game.curRank = 0; Game.chosenCarNum = 1; Game.optionsMenuVisible = false;
			Game.rankCount = 0; Game.totalRacers = 0;
			ChatBraretia.messagesTxt = ""; ChatBraretia.myMessagesTxt = "";
		}

		/// <summary>
		/// The example's "Medieval" track entered online as MainMenu leaves it (connected, logged in,
		/// multiplayerMode "race", that room to host or join), two frames on: the room is made or joined.
		/// </summary>
		public static Game Race(string room = "race", bool host = true)
		{
			if (Resources.Load("Car1") == null) Scenes.RegisterAll();
			if (!PhotonNetwork.connected) { PhotonNetwork.ConnectUsingSettings(Game.gameVersion); Engine.RunFrames(1); }
			phpLogin.logged = true;
			Game.multiplayerMode = "race";
			MainMenu.pRoomName = room;
			MainMenu.pIsHost = host;
			Engine.LoadScene(Scenes.MedievalIndex);
			Engine.RunFrames(2);
			return UnityEngine.Object.FindObjectOfType(typeof(Game)) as Game;
		}

		/// <summary>
		/// Runs frames until done: at most maxFrames, unless a web answer (real time) is still awaited,
		/// for which it goes on for at least minMs.
		/// </summary>
		public static bool Until(Func<bool> done, int maxFrames = 1500, int minMs = 5000)
		{
			System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
			for (int i = 0; i < maxFrames || clock.ElapsedMilliseconds < minMs; i++)
			{
				if (done()) return true;
				Engine.RunFrames(1);
				Thread.Sleep(1);
			}
			return done();
		}
	}

	public class OnlineLoginTests : SceneTest, IDisposable
	{
		const string Connecting = "\n...Connecting...";
		phpLogin login;
		ChatBraretia chat;

		public OnlineLoginTests() { Online.Reset(); }

		void IDisposable.Dispose() { Online.Reset(); Dispose(); }

		// "Splash": the "Photon" object with its view, the login form and, if asked, the lobby chat; the
		// main camera with MainMenu.
		void Splash(bool withChat = false)
		{
			Scene(0, "Splash", () =>
			{
				GameObject cam = Make("Main Camera");
				cam.tag = "MainCamera";
				cam.AddComponent<Camera>();
				cam.AddComponent<MainMenu>();
				GameObject photon = Make("Photon");
				photon.AddComponent<PhotonView>();
				login = photon.AddComponent<phpLogin>();
				if (withChat) Chat(photon);
			});
		}

		void Chat(GameObject photon)
		{
			chat = photon.AddComponent<ChatBraretia>();
			chat.bgImg = new Texture2D(190, 255);
		}

		static bool Shown(string line) { return GUI.LastPass.Contains(line); }

		// Types into the login form and clicks a button in the same GUI pass.
		static void Form(string id, string password, string button)
		{
			if (id != null) GUI.QueueText("Login ID:", id);
			if (password != null) GUI.QueueText("Password:", password);
			GUI.QueueClick(button);
			Engine.RunFrames(1);
		}

		// Sign In (or Create Account) and wait for the server's answer.
		string Answer(string id, string password, string button = "Sign In")
		{
			Form(id, password, button);
			Assert.Equal(Connecting, login.formText);
			Assert.True(Online.Until(() => login.formText != Connecting));
			return login.formText;
		}

		// ---- 9. Login ----

		[Fact]
		public void NewAccountConnectsCreatesAndLogsIn()
		{
			using (Web web = new Web())
			{
				Splash();
				Frames(1);
				Assert.Equal("...Connecting...", login.formText);
				Frames(1);
				Assert.True(PhotonNetwork.connected);
				Assert.Equal("\nWelcome to Racing !\nPlease Login or Create a New Account", login.formText);

				GUI.QueueClick("New Account");
				Frames(1);
				Assert.Equal("\nWelcome To Racing!", Answer("alice", "secret", "Create Account"));
				Assert.True(Online.Until(() => phpLogin.logged));
				Assert.Equal("alice", PlayerPrefs.GetString("savedLogin"));
				Assert.Equal("alice", PlayerPrefs.GetString("nickname"));
				Assert.Equal("alice", PhotonNetwork.playerName);
				Frames(1);
				Assert.DoesNotContain(GUI.LastPass, l => l.Contains("Sign In"));
			}
		}

		[Fact]
		public void SignInReadsXpLevelBucksRankAndSendsCountryCode()
		{
			using (Web web = new Web())
			{
				web.Account("bob", "secret", 300);
				web.Account("carl", "secret", 700);
				PlayerPrefs.SetString("CountryCode", "DE");
				Splash();
				Frames(2);
				Assert.Equal("\nWelcome Back, bob!", Answer("bob", "secret"));
				Assert.True(Online.Until(() => phpLogin.logged && Game.curRank != 0 && web.Sent("playerSetCountryCode.php").Count > 0));

				Assert.Equal("bob", Game.login);
				Assert.Equal(300, phpLogin.honorPoints);
				Assert.Equal(3, phpLogin.curLevel);      // 300 xp reaches level 3; level 4 needs 600
				Assert.Equal(300, phpLogin.xpNeeded);
				Assert.Equal(220, phpLogin.totalMotorBucks); // 100 + (3*4/2)*20
				Assert.Equal(220, phpLogin.curMotorBucks);
				Assert.Equal(2, Game.curRank);             // carl has more
				Assert.Equal(2, phpLogin.curRank);
				Assert.Equal(new[] { "login=bob&countryCode=DE" }, web.Sent("playerSetCountryCode.php"));
				Assert.Equal("bob", PlayerPrefs.GetString("savedLogin"));
			}
		}

		[Fact]
		public void EachServerAnswerShowsItsMessage()
		{
			using (Web web = new Web())
			{
				web.Account("bob", "secret");
				Splash();
				Frames(2);
				Assert.Equal("PROBLEM!\nYou must enter your Login and Password!", Answer(null, "secret"));
				Assert.Equal("PROBLEM!\nYour Login or Password is wrong!", Answer("bob", "wrong"));
				Assert.Equal("PROBLEM!\nWe cannot find that Login.\nHave you created an account?", Answer("nobody", "secret"));
				Assert.Equal("", phpLogin.formPassword); // cleared after each failure

				GUI.QueueClick("New Account");
				Frames(1);
				Assert.Equal("PROBLEM!\nThat Login ID already exists!\n(Please choose another)", Answer("bob", "other", "Create Account"));

				web.Stop();
				Assert.StartsWith("Cannot Connect! (Sorry)", Answer("bob", "secret", "Create Account"));
				Assert.False(phpLogin.logged);
				Assert.Equal("", PlayerPrefs.GetString("savedLogin"));
			}
		}

		[Fact]
		public void PasswordLengthRules()
		{
			using (Web web = new Web())
			{
				Splash();
				Frames(2);
				Form("bob", "abc", "Sign In");     // 3 characters: not sent
				Assert.Equal("\nPlease enter your Password!", login.formText);
				Assert.Empty(web.Sent("playerLogin2.php"));
				Assert.Equal("PROBLEM!\nWe cannot find that Login.\nHave you created an account?", Answer("bob", "abcd"));

				GUI.QueueClick("New Account");
				Frames(1);
				Form("bob", "abcd", "Create Account"); // 4 characters: too short for a new account
				Assert.Equal("PROBLEM!\nPassword must be at least 5 characters!", login.formText);
				Assert.Single(web.Sent("playerLogin2.php"));
				// Characters other than letters, digits and spaces are dropped from the form.
				Assert.Equal("\nWelcome To Racing!", Answer("b.o-b!", "abcde", "Create Account"));
				Assert.Contains("formLogin=bob&formPassword=abcde", web.Sent("playerLogin2.php").Last());
			}
		}

		[Fact]
		public void GuestPlaysWithAnIpAccount()
		{
			using (Web web = new Web())
			{
				PlayerPrefs.SetString("CountryCode", "DEU");
				Splash();
				Frames(2);
				GUI.QueueText("Password:", "x");
				Frames(1);
				Assert.False(Shown("button: Play as Guest")); // only offered with no password typed
				GUI.QueueText("Password:", "");
				Frames(1);
				GUI.QueueClick("Play as Guest");
				Frames(1);
				Assert.True(phpLogin.logged);
				Assert.True(Online.Until(() => phpLogin.loggedWithIP != "" && Game.login == phpLogin.loggedWithIP && !phpLogin.isGuest
					&& web.Sent("playerLogin2.php").Count == 3 && Logged("(ABORT)")));

				Assert.Equal("127.0.0.1", phpLogin.loggedWithIP);
				List<string> logins = web.Sent("playerLogin2.php");
				Assert.Contains("formLogin=Guest&formPassword=Guest", logins[0]);         // asks for the IP
				Assert.Contains("formLogin=127.0.0.1&formPassword=127.0.0.1", logins[1]); // creates the IP account
				Assert.Equal(logins[1], logins[2]);                                         // then signs in with it
				Assert.Equal("", PlayerPrefs.GetString("savedLogin"));                      // an IP login is not saved
				Assert.Empty(web.Sent("playerSetCountryCode.php"));                         // "DEU" is not a country code
			}
		}

		[Fact]
		public void SavedLoginWelcomesBackAndFillsTheLoginField()
		{
			using (Web web = new Web())
			{
				web.Account("alice", "secret");
				PlayerPrefs.SetString("savedLogin", "alice");
				Splash();
				Frames(3);
				Assert.Equal("\nWelcome back, alice!\nPlease Login or Create a New Account", login.formText);
				Assert.True(Shown("field[Login ID:]: alice"));
				Assert.Equal("\nWelcome Back, alice!", Answer(null, "secret"));
			}
		}

		[Fact]
		public void AlreadyLoggedInElsewhereIsRefused()
		{
			using (Web web = new Web())
			{
				web.Account("bob", "secret");
				Splash();
				Frames(2);
				Hashtable props = new Hashtable();
				props["roomLogins"] = "alice,,bob";
				PhotonNetwork.CreateRoom("race", true, true, 8, props, new[] { "roomLogins" });
				Frames(1);
				Assert.Equal("PROBLEM!\nYou are already logged in!\nIf this seems to be an error, contact:\nsupport@games.example", Answer("bob", "secret"));
				Frames(100);
				Assert.False(phpLogin.logged);
				Assert.Equal("", PlayerPrefs.GetString("savedLogin"));
			}
		}

		[Fact]
		public void UpgradesSpendBucksAndOverspendingResetsThem()
		{
			using (Web web = new Web(up: false))
			{
				Splash();
				phpLogin.formLogin = "bob";
				phpLogin.honorPoints = 300; // level 3: 220 bucks
				Game.chosenCarNum = 2;      // car 2 has speed upgrade 1 built in
				PlayerPrefs.SetInt("bob.2.1", 2); // speed 1 -> 3 costs 40 + 60
				Assert.Equal("2.0.0.0.0.0.0.", phpLogin.getUpgradesTxt());
				Assert.Equal(120, phpLogin.curMotorBucks);
				Assert.Equal(new[] { 2, 0, 0, 0, 0, 0, 0 }, phpLogin.getUpgradesList("2.0.0.0.0.0.0."));

				PlayerPrefs.SetInt("bob.2.3", 5); // gun recharge 0 -> 5 costs 20+40+60+80+100 = 300
				phpLogin.updateXPstats();
				Assert.Equal(220 - 400, phpLogin.curMotorBucks);
				Assert.Equal("0.0.0.0.0.0.0.", phpLogin.getUpgradesTxt());

				Game.chosenCarNum = 0; // no car: nothing to spend
				phpLogin.updateXPstats();
				Assert.Equal(0, phpLogin.curMotorBucks);
			}
		}

		// ---- 10. Lobby chat ----

		[Fact]
		public void LobbyChatPollsAndSendsAMaskedLine()
		{
			using (Web web = new Web())
			{
				phpLogin.logged = true;
				PhotonNetwork.playerName = "alice";
				Splash(withChat: true);
				Assert.True(Online.Until(() => web.Sent("callback2.php").Count > 0));

				GUI.QueueText("ChatField", "hi Idiot~");
				GUI.QueueKey(KeyCode.Return, '\n');
				Frames(1);
				// Sent, cleared, and shown by the poll that follows (or by a regular one, if it comes first).
				Assert.True(Online.Until(() => ChatBraretia.messagesTxt != "" && ChatBraretia.myMessagesTxt == ""));
				Assert.Equal("\n\n[0] [alice] hi --", ChatBraretia.messagesTxt);
				Assert.Contains(web.Sent("callback2.php"), s => s.Contains("callback=sendLobbyChat"));
				Frames(1);
				Assert.True(Shown("label: \n\n[0] [alice] hi --"));
				Assert.True(Shown("field[ChatField]: "));

				// Another player's line shows at the next poll, every 10 s from the first; it is posted once
				// the polls so far (and the one after sending) are answered.
				Assert.True(Online.Until(() => web.Sent("callback2.php").Count(s => s.Contains("getLobbyChat"))
					== Mathf.FloorToInt(Time.time / 10) + 2));
				float nextPoll = Mathf.CeilToInt(Time.time / 10) * 10f;
				web.Post("callback2.php", "callback=sendLobbyChat&myMessagesTxt=~[4] [bob] yo");
				while (Time.time < nextPoll - 0.1f) Frames(1);
				Assert.Equal("\n\n[0] [alice] hi --", ChatBraretia.messagesTxt);
				Assert.True(Online.Until(() => ChatBraretia.messagesTxt.EndsWith("[bob] yo"), 400));
				Assert.Equal("\n\n[0] [alice] hi --\n\n[4] [bob] yo", ChatBraretia.messagesTxt);
			}
		}

		[Fact]
		public void LobbyChatWithoutServerShowsCannotConnectAndKeepsTheLine()
		{
			using (Web web = new Web(up: false))
			{
				phpLogin.logged = true;
				Splash(withChat: true);
				Assert.True(Online.Until(() => ChatBraretia.messagesTxt == "Cannot Connect"));
				Frames(1);
				Assert.True(Shown("label: Cannot Connect"));

				GUI.QueueText("ChatField", "hello");
				GUI.QueueKey(KeyCode.Return, '\n');
				Frames(1);
				Assert.True(Online.Until(() => Logged("myMessagesTxt DB ERROR")));
				Assert.EndsWith("hello", ChatBraretia.myMessagesTxt); // kept for the next send
			}
		}

		[Fact]
		public void RoomChatGoesByRpc()
		{
			phpLogin.logged = true;
			PhotonNetwork.playerName = "alice";
			Scene(2, "Medieval", () => { GameObject p = Make("Photon"); p.AddComponent<PhotonView>(); Chat(p); });
			Frames(1);
			Assert.False(chat.enabled);
			PhotonNetwork.ConnectUsingSettings("1.0");
			Frames(1);
			PhotonNetwork.CreateRoom("race", true, true, 8, null, null);
			Frames(1);
			Assert.True(chat.enabled);

			GUI.QueueText("ChatField", "hello stupid");
			GUI.QueueKey(KeyCode.Return, '\n');
			Frames(2);
			Assert.Equal(new List<string> { "[#1 'alice'] hello -" }, chat.messages);
			Assert.True(Shown("label: [#1 'alice'] hello -"));
			Assert.Equal("", ChatBraretia.myMessagesTxt);

			PhotonNetwork.LeaveRoom();
			Frames(1);
			Assert.False(chat.enabled);
			PhotonNetwork.CreateRoom("race", true, true, 8, null, null);
			Frames(1);
			Assert.True(chat.enabled);
		}

		[Fact]
		public void ChatIsRemovedWhenTheNetworkIsOff()
		{
			Game.dbNetOff = true;
			Splash(withChat: true);
			Frames(1);
			Assert.Null(GameObject.Find("Photon"));
		}

		// ---- 11. Lobby room ----

		[Fact]
		public void HostANamedRoomLoadsTheSavedTrack()
		{
			Engine.RegisterScene(3, "Track2", () => { });
			PlayerPrefs.SetInt("trackNum", 2);
			Game.multiplayerMode = "race";
			Splash();
			Frames(1);
			Assert.Equal("", Game.multiplayerMode); // back in the lobby nothing online is chosen
			Assert.False(Shown("button: Host"));    // not before login

			phpLogin.logged = true;
			GUI.QueueText("Room name", " Fast ");
			GUI.QueueClick("Host");
			Frames(1);
			Assert.Equal("Track2", Application.loadedLevelName);
			Assert.Equal("Fast", MainMenu.pRoomName);
			Assert.True(MainMenu.pIsHost);
			Assert.Equal("race", Game.multiplayerMode);
		}

		[Fact]
		public void JoinNeedsARoomNameAndGoesToTrackOneWhenNoneWasSaved()
		{
			Engine.RegisterScene(2, "Medieval", () => { });
			phpLogin.logged = true;
			Splash();
			Frames(1);
			Assert.True(Shown("field[Room name]: Room 1"));
			GUI.QueueText("Room name", "  ");
			GUI.QueueClick("Join");
			Frames(1);
			Assert.Equal("Splash", Application.loadedLevelName);
			Assert.Null(MainMenu.pRoomName);

			GUI.QueueText("Room name", "Room 1");
			GUI.QueueClick("Join");
			Frames(1);
			Assert.Equal("Medieval", Application.loadedLevelName);
			Assert.Equal("Room 1", MainMenu.pRoomName);
			Assert.False(MainMenu.pIsHost);
		}

		[Fact]
		public void MenuButtonTogglesTheOptionsState()
		{
			Online.Race();
			Frames(1);
			Assert.True(Shown("button: MENU"));
			Assert.Contains(GUI.LastPass, l => l.Contains("Lvl: 1")); // the race's player list
			GUI.QueueClick("MENU");
			Frames(1);
			Assert.True(Game.optionsMenuVisible);
			Frames(1);
			Assert.DoesNotContain(GUI.LastPass, l => l.Contains("Lvl: 1")); // the race HUD gives way
			GUI.QueueClick("MENU");
			Frames(1);
			Assert.False(Game.optionsMenuVisible);
		}

		// ---- 14. Master-client check ----

		void CheckScene()
		{
			Scene(2, "Medieval", () => Make("Check").AddComponent<CheckMasterClient>());
			PhotonNetwork.ConnectUsingSettings("1.0");
			Frames(1);
			PhotonNetwork.CreateRoom("race", true, true, 8, null, null);
			Frames(1);
		}

		[Fact]
		public void KeyCRunsTheMasterClientCheck()
		{
			CheckScene();
			Engine.PressKey("C");
			Frames(1);
			Assert.True(Logged("CheckMasterClient: This actorNr: 1 Master: 1 Checking players: 1."));
			Assert.True(Logged("PhotonNetwork.room:Room 'race'"));
			Assert.True(Logged("CheckMasterClient: Got expected number of responses. 0 problems were detected and logged. Done."));
			Frames(450); // past the 8 s timeout: nothing more to report
			Assert.False(Logged("should be done but wasn't"));
		}

		[Fact]
		public void MasterClientDisagreementsAreCountedAsProblems()
		{
			CheckScene();
			CheckMasterClient check = GameObject.Find("Check").GetComponent<CheckMasterClient>();
			check.Check();
			log.Clear();
			// A late reply from the master saying it is not master and naming player 5.
			check.photonView.RPC("CheckMasterAllReply", PhotonNetwork.player, false, 5);
			Assert.True(Logged("The expected Master Client 1 did not agree about being the MC."));
			Assert.True(Logged("Client 1 selected 5 as MC. This client says it's 1."));
			check.photonView.RPC("CheckMasterOnlyReply", PhotonNetwork.player, false, 1);
			Assert.True(Logged("Server's MC is: 1. That client says it isn't MC."));
			Frames(450);
			Assert.True(Logged("By now, the test should be done but wasn't. 3 problems were detected and logged. 4 out of 2 expected replies came."));
		}
	}
}
