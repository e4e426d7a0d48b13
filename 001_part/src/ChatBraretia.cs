/*
 * Runs a chat panel in one of two modes. In the "Splash" scene it polls a PHP endpoint on a timer
 * for a shared lobby transcript and posts typed lines back to it. In other scenes it sends lines
 * to room players through a Photon RPC and keeps them in a local list. Awake chooses the mode,
 * OnGUI draws the text and an input field, and pressing Enter calls SendChat, which routes the
 * line. The static messagesTxt, myMessagesTxt and connectedToLobby fields are shared with the
 * coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System;

public class ChatBraretia : Photon.MonoBehaviour
{
    public bool isEnabled = true;

    public List<string> messages = new List<string>();
    public float chatUpdateDelay = 10.0f;

    int chatHeight = 220;
    int chatWidth = 270;

    Vector2 scrollPos = Vector2.zero;
    string chatInput = string.Empty;

    Game g;
    public static ChatBraretia SP;
    public GUISkin customSkin;
    public int xpos, ypos;
    public Texture2D bgImg;
    public static string messagesTxt = string.Empty;
    public static string myMessagesTxt = string.Empty;

    float lastUnfocusTime = 0;
    bool isLobbyChat = false;
    public static bool connectedToLobby = false;

    void Awake()
    {
        // Static fields keep their values across scene loads, so they are reset here before the
        // mode is chosen.
        messagesTxt = string.Empty;
        ChatBraretia.connectedToLobby = false;
        g = FindObjectOfType(typeof(Game)) as Game;
        if (Game.dbNetOff)
        {
            Destroy(this.gameObject);
            return;
        }
        // SP is set only after the dbNetOff check, so AddMessage needs an instance that got past
        // that check.
        SP = this;
        if (!isEnabled)
        {
            enabled = false;
        }
        else
        {
            // Outside "Splash" the component starts disabled, and OnJoinedRoom or OnCreatedRoom
            // turns it back on.
            if (Application.loadedLevelName != "Splash")
            {
                enabled = false;
            }
            else
            {
                enabled = true;

                if (Application.loadedLevelName == "Splash")
                {
                    isLobbyChat = true;
                    connectedToLobby = true;
                    chatWidth = 190;
                    chatHeight = 255;
                    StartCoroutine(startLobbyChatUpdater());
                }
            }
        }
    }
    IEnumerator startLobbyChatUpdater()
    {
        // Each pass starts a new fetch without waiting for the previous one, so fetches overlap if
        // a request takes longer than chatUpdateDelay (10 seconds by default).
        while (ChatBraretia.connectedToLobby)
        {
            StartCoroutine(getLobbyChat());
            yield return new WaitForSeconds(chatUpdateDelay);
        }
    }
    IEnumerator getLobbyChat()
    {
        WWWForm form = new WWWForm();
        form.AddField("hash", phpLogin.hash);
        form.AddField("callback", "getLobbyChat");
        WWW www = new WWW(phpLogin.phpPath + "callback2.php", form);//send request
        while (www.isDone == false && www.error == null)
        {
            yield return null;//wait till done
        }
        if (www.error != null || string.Equals(www.text, "dberror"))
        {
            print(www.error + "\n(Sorry)\n Cannot connect at this time.\nPlease try again later.");
            messagesTxt = "Cannot Connect";
            www.Dispose();
        }
        else
        {
            // Entries arrive separated by "~", so "a~b" becomes "a", a blank line, then "b". This
            // is why typed input has "~" replaced at 166.
            string newTxt = Regex.Replace(www.text, "~", "\n\n");

            if (newTxt != messagesTxt)
            {
                messagesTxt = newTxt;
                // The large y value is clamped by the scroll view, which jumps to the newest text.
                // This happens only when the transcript has changed, so a user scrolling back is
                // not pulled down on every poll.
                scrollPos = new Vector2(0, 999999);
            }
            www.Dispose();
            yield return true;
        }
    }
    IEnumerator sendLobbyChat()
    {
        WWWForm form = new WWWForm();
        myMessagesTxt = Regex.Replace(myMessagesTxt, Game.badWords, "-", RegexOptions.IgnoreCase);
        form.AddField("callback", "sendLobbyChat");
        form.AddField("myMessagesTxt", myMessagesTxt);
        WWW www = new WWW(phpLogin.phpPath + "callback2.php", form);//send request
        while (www.isDone == false && www.error == null)
        {
            yield return new WaitForSeconds(.3f);
        }
        if (www.error != null)
        {
            print("myMessagesTxt DB ERROR:" + www.error + ":" + www.text);
        }
        else
        {
            // Pending text is cleared only on success, so after an error the buffered lines are
            // posted again together with the next line, because SendChat appends with +=.
            myMessagesTxt = string.Empty;
        }
        www.Dispose();

        // Fetches right away so the player's own line appears without waiting for the next timed
        // poll.
        StartCoroutine(getLobbyChat());
        yield return true;
    }
    public void OnGUI()
    {
        if (!phpLogin.logged)
        {
            return;
        }
        GUI.skin.label.normal.textColor = Color.white;
        GUI.SetNextControlName(string.Empty);
        if (isLobbyChat)
        {
            // Sizes itself from bgImg, so lobby mode needs that texture assigned.
            GUILayout.BeginArea(new Rect(0, Screen.height - (bgImg.height) - ypos, bgImg.width, bgImg.height));
            GUILayout.Label(bgImg);
            GUILayout.EndArea();
        }
        GUILayout.BeginArea(new Rect(xpos, Screen.height - chatHeight - ypos, chatWidth, chatHeight));

        scrollPos = GUILayout.BeginScrollView(scrollPos);
        GUI.skin.scrollView.normal.background = Resources.Load("darkWindow") as Texture2D;
        GUI.skin.verticalScrollbar.fixedWidth = 3;
        GUI.color = Color.white;
        if (ChatBraretia.connectedToLobby)
        {
            GUILayout.Label(ChatBraretia.messagesTxt);
        }
        else
        {
            // Iterates backwards so the newest message is drawn first.
            for (int i = messages.Count - 1; i >= 0; i--)
            {
                GUILayout.Label(messages[i]);
            }
        }
        GUILayout.EndScrollView();

        GUILayout.BeginHorizontal();
        GUI.SetNextControlName("ChatField");
        chatInput = GUILayout.TextField(chatInput, 256, GUILayout.MinWidth((chatWidth) * .9f));
        chatInput = Regex.Replace(chatInput, "~", "-");
        // Enter on the focused field sends the line and unfocuses it. Enter elsewhere focuses the
        // field, unless the field lost focus less than 0.1 seconds ago, so the press that sent a
        // line does not refocus at once.
        if (Event.current.type == EventType.KeyDown && Event.current.character == '\n')
        {
            if (GUI.GetNameOfFocusedControl() == "ChatField")
            {
                SendChat(PhotonTargets.All);
                lastUnfocusTime = Time.time;
                GUI.FocusControl(string.Empty);
                GUI.UnfocusWindow();
            }
            else if (lastUnfocusTime < Time.time - 0.1f)
            {
                GUI.FocusControl("ChatField");
            }
        }

        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.EndArea();
    }

    /// <summary>
    /// Keeps at most 50 messages. Adding the 51st removes the oldest.
    /// </summary>
    public static void AddMessage(string text)
    {
        SP.messages.Add(text);
        if (SP.messages.Count > 50)
        {
            SP.messages.RemoveAt(0);
        }
    }

    [RPC]
    void SendChatMessage(string text, PhotonMessageInfo info)
    {
        // The sender's name is prefixed so that receivers can tell who wrote the line.
        AddMessage("[" + info.sender + "] " + text);
    }

    void SendChat(PhotonTargets target)
    {
        if (chatInput != string.Empty)
        {
            chatInput = Regex.Replace(chatInput, Game.badWords, "-", RegexOptions.IgnoreCase);
            if (connectedToLobby)
            {
                if (phpLogin.formLogin == "siteadmin")
                {
                    // Site admins are tagged [ADMIN]; everyone else is tagged with
                    // phpLogin.curLevel.
                    myMessagesTxt += "~[ADMIN] [" + PhotonNetwork.playerName + "] " + chatInput;
                }
                else myMessagesTxt += "~[" + phpLogin.curLevel + "] [" + PhotonNetwork.playerName + "] " + chatInput;
                StartCoroutine(sendLobbyChat());
            }
            else photonView.RPC("SendChatMessage", target, chatInput);
            chatInput = string.Empty;
        }
    }

    void SendChat(PhotonPlayer target)
    {
        if (chatInput != string.Empty)
        {
            // Marks the line as a private message to the single target player.
            chatInput = "[PM] " + chatInput;
            if (connectedToLobby)
            {
            }
            else photonView.RPC("SendChatMessage", target, chatInput);
            chatInput = string.Empty;
        }
    }

    void OnLeftRoom()
    {
        // Disabling the component also stops OnGUI, which hides the panel after leaving a room.
        enabled = false;
    }

    void OnJoinedRoom()
    {
        print("Chat:OnJoinedRoom()");
        enabled = true;
    }

    void OnCreatedRoom()
    {
        enabled = true;
    }
}
