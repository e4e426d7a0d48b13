/*
 * Drives a login window drawn with Unity's immediate-mode GUI, posts credentials to server scripts
 * and turns the replies into player state. OnGUI keeps Photon connecting, draws the login or
 * new-account form, and starts the Login coroutine, which can restart itself for guest and newly
 * created address accounts. readSavedPlayerData parses a successful reply into nickname and
 * experience, and updateXPstats derives level, a rank request and upgrade currency from that. Much
 * of the state lives in public static fields, so the static helpers and other scripts read the
 * same login, experience and upgrade values. Upgrade counts are kept in PlayerPrefs per login, car
 * and slot.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class phpLogin : MonoBehaviour {

	private Game g;
	public GUISkin customSkin;
	/// <summary>
	/// Request object shared by Login and the Login runs it restarts; UpdateRank and
	/// savePlayerCountryCode use their own local requests.
	/// </summary>
	WWW www;
	
	public int width = 250;
	public int formTextWidth = 300;
	public int height = 170;
	public float yposCoef= .5f;
    /// <summary>
    /// Chooses which form OnGUI draws, and is posted to the server with each Login request.
    /// </summary>
    private string guiMode = "login"; //"login", "newAccount"

//******************** SHARED with other Game Login Scripts	
	public static bool logged= false;
    /// <summary>
    /// Holds the address string the server returned for a guest; while it is non-empty, the login
    /// and nickname are not written to PlayerPrefs.
    /// </summary>
    public static string loggedWithIP = string.Empty;
    public static bool isGuest = false;
    /// <summary>
    /// Set after a successful sign-in or account creation so the forms stay hidden during the
    /// one-second wait; nothing in this class clears it.
    /// </summary>
    public static bool lockForms = false;
	public static int honorPoints = 0;
    public static int initXP = 0;
	public static string formLogin = string.Empty;
	public static string formPassword = string.Empty;
  // Path for this game
	public static string phpPath = "http://games.example/games/" + Game.title + "/php/";
	/// <summary>
	/// All the script URLs share phpPath, which is built once when the static fields initialise, so
	/// a later change to Game.title does not reach them.
	/// </summary>
	public static string URL_playerUpdate = phpPath + "playerUpdate.php";
	public static string URL_getLeaders = phpPath + "getLeaders2.php";
	public static string URL_getRank = phpPath + "getRank.php";
	public static string URL_playerSetCountryCode = phpPath + "playerSetCountryCode.php";
	/// <summary>
	/// Only Login requests send this field; UpdateRank and savePlayerCountryCode do not.
	/// </summary>
	public static string hash = "YOUR_HASH_HERE"; //must match hash in php files
	/// <summary>
	/// Message shown in the box below the form; OnGUI and Login overwrite it to report progress and
	/// server replies.
	/// </summary>
	[HideInInspector]
	public string formText = string.Empty;
    public static string savedLogin = string.Empty;
    /// <summary>
    /// Applies only to Create Account; Sign In accepts any password longer than three characters.
    /// </summary>
    private int minPasswordLength = 5;
//-----------------

	// define CURRENT LEVEL STATS (XP, level, rank, etc.)
	public static int curLevel = 0;
	public static int curRank = 0;
	public static int xp = 0;
	public static int xpNeeded = 0;
	/// <summary>
	/// Stays zero when no car is chosen; updateXPstats sets it.
	/// </summary>
	public static int curMotorBucks = 0;
    public static int totalMotorBucks = 0;
	
	/// <summary>
	/// Runs before the first OnGUI, so the window opens in login mode with a greeting.
	/// </summary>
	void Awake() {
		g = FindObjectOfType(typeof(Game)) as Game;
		guiMode = "login";
        showWelcome();
	}

    void showWelcome()
    {
        // A stored login from an earlier sign-in turns the greeting into a welcome back.
        if (PlayerPrefs.GetString("savedLogin").Length > 0)
        {
            formText = "\nWelcome back, " + PlayerPrefs.GetString("savedLogin") + "!";
        }
        else
        {
            formText = "\nWelcome to " + Game.title + " !";
        }
        formText += "\nPlease Login or Create a New Account";
    }

	void OnGUI() {
		if (logged) {
            // Once logged in, the window keeps reconnecting Photon whenever it drops, but draws
            // nothing.
            if (!PhotonNetwork.connected && PhotonNetwork.connectionState != ConnectionState.Connecting)
            {
                print("...ATTEMPTING TO RECONNECT...");
                print("Game.gameVersion=" + Game.gameVersion);
                PhotonNetwork.ConnectUsingSettings(Game.gameVersion);
            }
            return; // END because we are already logged in!
        }
		// Read before any control consumes the event; only the login mode acts on it, for Sign In.
		bool enterPressed = Event.current.type == EventType.keyDown && Event.current.keyCode == KeyCode.Return;
        GUI.skin = customSkin;
        // FORM TEXT (just above LOGIN BOX)
        Rect formTextRect = new Rect((Screen.width - formTextWidth)/2, Screen.height*yposCoef + height, formTextWidth, height/3);
        // The message box sits directly below the form, at y = Screen.height * yposCoef + height.
        // With the defaults and a 600-pixel screen that is 300 + 170 = 470, and the box is 170 / 3
        // = 56 pixels tall.
        GUILayout.BeginArea(formTextRect);
        GUI.skin.textArea.alignment = TextAnchor.UpperCenter;
        GUILayout.TextArea(formText, GUILayout.Width(formTextWidth), GUILayout.Height(height / 3));
        GUILayout.EndArea();

        // CONNECT ERROR
		if (!PhotonNetwork.connected) {
			// No input form is drawn until Photon connects; this exact text lets a later connected
			// frame restore the greeting.
			formText = "...Connecting...";
			if (PhotonNetwork.connectionState != ConnectionState.Connecting) PhotonNetwork.ConnectUsingSettings(Game.gameVersion);
			return;
		} else {
			if (formText == "...Connecting...") showWelcome();
		}
		if (lockForms) return; // avoid double click on Sign In
		//BEGIN AREA 128
		GUI.skin.textArea.alignment = TextAnchor.UpperLeft;
			GUILayout.BeginArea(new Rect((Screen.width-width)/2, Screen.height*yposCoef, width, height));
			GUILayout.BeginVertical();
            switch (guiMode)
            {
                case "login":// LOGIN MODE -------------------------------------------
                    GUILayout.Space(20);
                    GUILayout.BeginHorizontal (); //---------------- Login ID
                        GUILayout.Label("Login ID:", GUILayout.Width(width/2));
                        // Input is capped at 24 characters, and the regex drops anything but
                        // letters, digits and spaces on every frame, so pasted symbols vanish at
                        // once.
                        formLogin = GUILayout.TextArea(formLogin, 24);
                        formLogin = Regex.Replace(formLogin,"[^a-zA-Z0-9 ]", string.Empty);
                        // An emptied field is refilled from the saved login in the same frame, so
                        // it cannot stay empty while a login is stored.
                        if (formLogin.Length == 0) formLogin = PlayerPrefs.GetString("savedLogin");
                    GUILayout.EndHorizontal();
                    GUILayout.BeginHorizontal (); //----------------- Password Area
                        GUILayout.Label("Password:", GUILayout.Width(width/2));
                        formPassword = GUILayout.TextArea(formPassword, 24);
                        formPassword = Regex.Replace(formPassword,"[^a-zA-Z0-9 ]", string.Empty);
                    GUILayout.EndHorizontal();
                    GUILayout.BeginHorizontal (); //----------------- Buttons
                        if (GUILayout.Button("New Account", GUILayout.Width(width/2))) {		
                            guiMode = "newAccount";
                            formText = "\nEnter a new Login and Password.";
                        }
                        if (enterPressed || GUILayout.Button("Sign In")) {		
                            // At least four characters are needed here, e.g. 'abcd' passes, while
                            // Create Account needs minPasswordLength.
                            if (formPassword.ToCharArray().Length <= 3) {
                                formText = "\nPlease enter your Password!";
                            } else {
                                StartCoroutine(Login());
                            }
                        }
                    GUILayout.EndHorizontal();
                    // The guest button appears only while the password box is empty.
                    if (formPassword.ToCharArray().Length ==0) { //play as guest!
                        GUILayout.Space(20);	
                        if (GUILayout.Button("Play as Guest")) {	
                            honorPoints = 0;
                            formLogin = string.Empty;
                            // Setting logged first makes OnGUI stop drawing the form from the next
                            // frame while Login runs as a guest.
                            logged = true;
                            isGuest = true;
                            print("Play as Guest: Requesting IP from playerLogin.php ...");
                            StartCoroutine(Login());// (play as guest) - makes an IP address
                       }		
                    }
                    break;
                case "newAccount": //-------------------------------------------------- NewAccount
                    GUILayout.BeginHorizontal (); //---------------- New Account Label
                        GUILayout.FlexibleSpace();
                        GUILayout.Label("NEW ACCOUNT");
                        GUILayout.FlexibleSpace();
                    GUILayout.EndHorizontal();		
                    GUILayout.Space(10);
                    GUILayout.BeginHorizontal (); //---------------- Login ID
                        GUILayout.Label("Login ID:", GUILayout.Width(width/3));
                        formLogin = GUILayout.TextArea(formLogin, 24);
                        formLogin = Regex.Replace(formLogin,"[^a-zA-Z0-9 ]", string.Empty);
                    GUILayout.EndHorizontal();
                    GUILayout.BeginHorizontal (); //----------------- Password
                        GUILayout.Label("Password:", GUILayout.Width(width/3));
                        formPassword = GUILayout.TextArea(formPassword, 24);
                        formPassword = Regex.Replace(formPassword,"[^a-zA-Z0-9 ]", string.Empty);
                    GUILayout.EndHorizontal();
                    GUILayout.Space(20);
                    GUILayout.BeginHorizontal (); //----------------- Submit and Cancel Buttons
                        if (GUILayout.Button("Cancel")) {		
                            formText = "\nPlease Login or Create an Account";
                            guiMode = "login";
                        }
                        if (GUILayout.Button("Create Account")) {		
                            if (formPassword.ToCharArray().Length < minPasswordLength) {
                                formText = "PROBLEM!\nPassword must be at least " + minPasswordLength + " characters!";
                            } else {
                                StartCoroutine(Login());
                            }
                        }
                    GUILayout.EndHorizontal ();
                    break;
            } //switch guiMode
			GUILayout.EndVertical();
		GUILayout.EndArea();
		//END AREA 128
	} //OnGUI
	
	IEnumerator Login(){	
		formText = "\n...Connecting...";
		// Post data form
		WWWForm form = new WWWForm();
		form.AddField( "hash", hash);
		// Guest requests send fixed credentials, and the reply is then read as an address string
		// further down.
		if (isGuest) {
            form.AddField("formLogin", "Guest");
            form.AddField("formPassword", "Guest");
		} else {
			form.AddField( "formLogin", formLogin);
			form.AddField( "formPassword", formPassword);
		}
		// The mode tells the server whether to sign in or to create an account.
		form.AddField("guiMode", guiMode);
		www = new WWW(phpPath + "playerLogin2.php", form);
		// Wait until request is done
		while (!www.isDone && www.error == null) {
			// Yields one frame per check; the wait also ends as soon as an error string appears.
			yield return null;
		}
		// DB error
		if (((www.error != null) || (string.Equals(www.text, "dberror")))) {
            // Reached for a transport error and for the plain-text 'dberror' reply alike.
            print("www.error:" + www.error);
            formText = "Cannot Connect! (Sorry)\nEmail support at: support@games.example\nOr Play as a Guest!";
            www.Dispose();
		} else {
			// LOGIN SUCCESS ------------------------------------------
			if (readSavedPlayerData(www.text)) {
				// Reached only for replies that hold '~'; plain status replies skip to the error
				// handling below. A login already listed in a Photon room is rejected and also
				// falls through, where the data reply matches no case.
				if (!alreadyLoggedIn()) {
					// Address-based logins are not remembered as the saved login.
					if (loggedWithIP.Length == 0) {
                        PlayerPrefs.SetString("savedLogin", formLogin);
                        print("-------------SetString savedLogin=" + formLogin);
					}
					formText = "\nWelcome Back, " + PlayerPrefs.GetString("nickname") + "!";
					lockForms = true; //prevent double click on SIGN IN
					// The pause shows the welcome text while lockForms hides the buttons; logged
					// turns true only after it.
					yield return new WaitForSeconds(1f);
					logged = true;
					isGuest = false;
					Game.login = formLogin;
					if (Game.login == "siteadmin") {
						// For this login only, each 'admin' in the bad-word list becomes five
						// spaces, so the string keeps its length.
						Game.badWords = Regex.Replace(Game.badWords, "admin", "     ");
					}
					// Derives level and currency from the honorPoints that readSavedPlayerData
					// just set.
					updateXPstats();
                    StartCoroutine(savePlayerCountryCode()); // Update the player country code
					www.Dispose();
					yield break;
				} else {
					formText = "PROBLEM!\nYou are already logged in!\nIf this seems to be an error, contact:\nsupport@games.example";
				}
			}
			//LOGIN ERRORS -------------------------------
			if (isGuest) {
				// new guest creation OR getting IP for guest - www.text should be IP address
				if (www.text.Length >= 7) {
					// Only replies of seven or more characters get here, the length of the
					// shortest dotted IPv4 address such as 1.2.3.4.
					loggedWithIP = www.text;
					formLogin = loggedWithIP;
					formPassword = loggedWithIP;
					Game.login = loggedWithIP;
					isGuest = false; //so it doesn't log in again
					www.Dispose();
					// The restarted Login posts the address as both login and password, with
					// isGuest now false.
					StartCoroutine(Login());// called again with guestLogin set
					yield break;
				} else {
					print ("WARNING: www.text==" + www.text);
					loggedWithIP = string.Empty;
				}
			} else {
				print("www.text=" + www.text);
				// Plain-text status replies pick the message shown; an unknown reply leaves the
				// current text in place.
				switch (www.text) {
				case "missingLoginOrPass":
					formText = "PROBLEM!\nYou must enter your Login and Password!";
					break;
				case "wrongPassword":
					formText = "PROBLEM!\nYour Login or Password is wrong!";
					break;
				case "noAccount":
					formText = "PROBLEM!\nWe cannot find that Login.\nHave you created an account?";
					break;
				// The account was just made from the address, so Login runs again in login mode
				// with the same credentials to sign in.
				case "createdIPAccount":
					guiMode = "login"; //simulate switch in UI
					isGuest = false;
					www.Dispose();
					StartCoroutine(Login()); 
					yield break;
				case "createdAccount":
					formText = "\nWelcome To " + Game.title + "!";
					// Remembered so the next launch greets the player by, and pre-fills, this
					// login.
					PlayerPrefs.SetString("savedLogin", formLogin);
					honorPoints = 0;
					updateXPstats();
					if (formLogin != null && formLogin.Length > 0) {
						PlayerPrefs.SetString("nickname",formLogin); // nickname is same as email login if not created in profile
						PhotonNetwork.playerName = formLogin;
					}
					lockForms = true; //prevent double click on SIGN IN
					yield return new WaitForSeconds(1f);
					logged = true;
					isGuest = false;
					// Runs again after the pause, and each call starts another rank request.
					updateXPstats();		
                    StartCoroutine(savePlayerCountryCode());
					break;
				case "accountAlreadyExists":
					formText = "PROBLEM!\nThat Login ID already exists!\n(Please choose another)";
					break;
				default:
					
					break;
				}
			}
			www.Dispose();
		}
		// Reached by the failed paths and after a new account; a successful sign-in and the
		// restart paths leave earlier.
		formPassword = string.Empty; //clear out the password for logout
	}
	
	/// <summary>
	/// Parses replies shaped 'nickname~experience', e.g. 'Ann~120' gives the nickname Ann and 120
	/// honor points. Returns false when no '~' is present, which is how plain status replies such
	/// as 'wrongPassword' are told apart.
	/// </summary>
	bool readSavedPlayerData(string webdata) {
		string[] userData = webdata.Split("~"[0]);
		if (userData.Length > 1) {
			// NICKNAME DATA
			if ((userData[0] != null) && (userData[0].Length > 0)) {
				// The nickname is stored only for non-address logins, but the Photon name always
				// comes from the stored nickname.
				if (loggedWithIP.Length == 0) {
                    PlayerPrefs.SetString("nickname", userData[0]);
                }
				PhotonNetwork.playerName = PlayerPrefs.GetString("nickname");
			}else{
				// With an empty nickname part, e.g. '~120', the login becomes the nickname if none
				// is stored yet.
				if ((formLogin != null) && (formLogin.Length > 0))
				{
					if (string.IsNullOrEmpty(PlayerPrefs.GetString("nickname")) && (loggedWithIP.Length == 0)) {
                        PlayerPrefs.SetString("nickname", formLogin);
                    }
					PhotonNetwork.playerName = PlayerPrefs.GetString("nickname");
				}
				print("nickname data is missing!");
			}
			// HONOR POINTS (XP)
			if ((userData.Length>1) && (userData[1].Length > 0)) {
				// A non-numeric value makes int.Parse throw, which ends the Login coroutine.
				initXP = int.Parse(userData[1]);
                honorPoints = initXP;
                updateXPstats();
			} else {
				initXP = 0;
				print("honorPoints data is missing! RESET initXP=" + initXP);
			}
            return true;
		}
        return false; // FATAL ERROR - no data found!
	}

	/// <summary>
	/// Scans the Photon room list for a 'roomLogins' property of comma-separated names, e.g.
	/// 'bob,,amy'. Empty entries are skipped, and a match must equal formLogin exactly, case
	/// included.
	/// </summary>
	public static bool alreadyLoggedIn() {
		RoomInfo[] rooms = PhotonNetwork.GetRoomList();
		foreach(RoomInfo theRoom in rooms){
			string ex = theRoom.customProperties["roomLogins"] as string;
			if (ex != null) {
				string[] rLoginsBrk = ex.Split(","[0]);
				foreach (string loginCur in rLoginsBrk) {
					if (loginCur == string.Empty) continue;
					if (loginCur == formLogin) {
						print ("alreadyLoggedIn!!!");
						return true;
					}
				}
			}
		}
		return false;
	}
	
    //rank func
    public IEnumerator UpdateRank()
    {
        Debug.Log("============= UpdateRank ==============");
        Debug.Log("UpdateRank formLogin=" + formLogin);
        // Posts the static formLogin and expects a bare integer back; a non-numeric reply throws
        // in int.Parse and leaves curRank unchanged.
        int rank = 0;
        // Post data form
        WWWForm form = new WWWForm();
        form.AddField("loginName", formLogin);
        // A local request, so the shared field used by Login is left alone.
        WWW www = new WWW(URL_getRank, form);
        // Wait until request is done
        while (!www.isDone && www.error == null)
        {
            yield return null;
        }
        // DB error
        if (((www.error != null) || (string.Equals(www.text, "dberror"))))
        {
            Debug.Log(www.error);
            www.Dispose();
        }
        else
        // READ SCORE DATA
        {
            string webdata = www.text;
            Debug.Log("webdata=" + webdata);
            // RANK = webdata
            rank = int.Parse(webdata);
            www.Dispose();
            // Update UI with Rank
            curRank = rank;
            Game.curRank = curRank;
        }
    }

    /// <summary>
    /// Derives level, rank and upgrade currency from honorPoints, so honorPoints must be set before
    /// the call.
    /// </summary>
    public static void updateXPstats()
    {
        xp = honorPoints;
        xpNeeded = Game.calcXPNeededForNextLevel(xp);
        curLevel = Game.calcLevel(xp);
        // A static method cannot start a coroutine, so the rank request runs on the phpLogin
        // attached to the object named 'Photon'.
        var phpGuiRef = GameObject.Find("Photon").GetComponent<phpLogin>();
        if (phpGuiRef != null) phpGuiRef.StartCoroutine(phpGuiRef.UpdateRank());

        //MOTOR BUX
        totalMotorBucks = 100 + Mathf.FloorToInt((float)(curLevel * (curLevel + 1) / 2f)) * Game.bucksPerLevel;
        curMotorBucks = 0; //free for no car
        if (Game.chosenCarNum > 0) {
            curMotorBucks = (totalMotorBucks - getTotalBucksSpent());
            // Overspending zeroes every upgrade of the chosen car, but curMotorBucks stays
            // negative until the next call recomputes it.
            if (curMotorBucks < 0) {
                resetCurUpgrades();
            }
        }

        Game.curPlayerLevel = curLevel; //update global level for Select Menu

        // MAKE SURE UPDATE STATS ARE AVAIL IN GAME
        Game g = FindObjectOfType(typeof(Game)) as Game;
        // Pushes the experience into the active player object when one exists.
        if (g != null && g.player != null) g.player.assignLevel(xp);

    } //updateXpStats

    /// <summary>
    /// Adds up the cost of the chosen car's upgrades above its base levels. Each slot key is
    /// 'login.car.slot'. With base 2 and 3 bought, j runs 5, 4, 3 and adds costForUpgrade(4), (3)
    /// and (2).
    /// </summary>
    public static int getTotalBucksSpent() {
        int sum = 0;
        for (int i = 1; i <= Game.totalUpgrades; i++) {
            string fullUpgrPrefsStr = formLogin + "." + Game.chosenCarNum + "." + i;
            int baseCarUpgrVal = Game.getBaseCarUpgrade(Game.chosenCarNum, i);
            // A missing key reads as 0, so that slot adds nothing.
            int curPlayerUpgrVal = PlayerPrefs.GetInt(fullUpgrPrefsStr);
            for (int j = (baseCarUpgrVal + curPlayerUpgrVal); j > baseCarUpgrVal; j--) {
                sum += Game.costForUpgrade(j - 1);
            }            
        }
        return sum;
    }

    /// <summary>
    /// Only the chosen car's slots under the current login are zeroed; other cars keep their
    /// values.
    /// </summary>
    public static void resetCurUpgrades() {
        for (int i = 1; i <= Game.totalUpgrades; i++) {
            string fullUpgrPrefsStr = formLogin + "." + Game.chosenCarNum + "." + i;
            PlayerPrefs.SetInt(fullUpgrPrefsStr, 0);
        }
    }

    /// <summary>
    /// Writes one number per slot, each followed by a dot, e.g. '1.0.2.' for three slots;
    /// getUpgradesList reads this format back.
    /// </summary>
    public static string getUpgradesTxt() {
        string upgradesTxt = string.Empty;
        // Called first so an overspent car is reset before its values are read.
        updateXPstats();// just in case something changed outside of here
        for (int i = 1; i <= Game.totalUpgrades; i++) {
            string fullUpgrPrefsStr = formLogin + "." + Game.chosenCarNum + "." + i;
            upgradesTxt += PlayerPrefs.GetInt(fullUpgrPrefsStr) + ".";
        }
        return upgradesTxt;
    }

    /// <summary>
    /// Reads the first totalUpgrades dot-separated numbers, so the trailing empty piece from
    /// getUpgradesTxt is ignored. Fewer pieces throw an index error, and a non-number throws in
    /// int.Parse.
    /// </summary>
    public static int[] getUpgradesList(string upgradesTxt) {
        int[] upgradesList = new int[Game.totalUpgrades];
        for (int i = 1; i <= Game.totalUpgrades; i++) {
            string txtVal = upgradesTxt.Split("."[0])[i - 1];
            upgradesList[i - 1] = int.Parse(txtVal);
        }
        return upgradesList;
    }

    //country code func (only saved if official login)
    private IEnumerator savePlayerCountryCode()
    {
        // Plain guests without an address skip the upload.
        if (isGuest && (loggedWithIP.Length==0)) // normal isGuest no loggedWithIP - so skip
        {
            yield break;
        }
            
        string countryCodeTxt = PlayerPrefs.GetString("CountryCode").ToString().Trim();
        // Only a two-character code is sent; anything else, including no stored code, ends the
        // coroutine.
        if (countryCodeTxt.Length != 2)
        {
            print("WARNING: countryCodeTxt:" + countryCodeTxt + " is missing.  (ABORT)");
            yield break;
        }
        // Post data form
        WWWForm form = new WWWForm();
        form.AddField("login", formLogin);
        form.AddField("countryCode", countryCodeTxt);
        WWW www = new WWW(URL_playerSetCountryCode, form);
        // Wait until request is done
        while (!www.isDone && www.error == null)
        {
            // Checks every 0.3 seconds instead of every frame.
            yield return new WaitForSeconds(.3f);
        }
        // DB error
        if (((www.error != null) || (!string.Equals(www.text, "success"))))
        {
            // Any reply other than 'success' is only logged; nothing is retried.
            Debug.Log("countryCode DB ERROR:" + www.error + ":" + www.text);
        }
        www.Dispose();
        yield break;
    }

}
