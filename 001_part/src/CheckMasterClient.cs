using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Implements a MasterClient check that you can trigger via key.
/// </summary>
/// <remarks>
/// Since it uses a set of known actorNumbers to check, this should also
/// detect duplicate numbers.
/// </remarks>
[RequireComponent(typeof(PhotonView))]
public class CheckMasterClient : Photon.MonoBehaviour
{
    /// <summary>
    /// To store who's replied to our "CheckMasterAllRpc", we store each actorNr as key with CheckResult as value here.
    /// </summary>
    private Dictionary<int, CheckResult> playersOnCheck;

    /// <summary>
    /// Our MasterClient when the test starts. To allow players to join at any time, the MC should not change until all players replied.
    /// </summary>
    private int masterClientOnStart;

    /// <summary>
    /// How many replies have come in since the check was run.
    /// </summary>
    private int resultCount;

    /// <summary>
    /// We expect replies to "CheckMasterAllRpc" and replies to "CheckMasterOnlyRpc". This var is set in Check()
    /// </summary>
    private int expectedResultCount;

    /// <summary>
    /// Used to track joining or leaving players.
    /// </summary>
    private int playerListChangesSinceStart;

    /// <summary>
    /// Count number of unexpected replies (or MasterClients).
    /// </summary>
    /// <remarks>
    /// A MasterClient can only decide it's time to run the next action, if there are no problems.
    /// </remarks>
    private int problems;

    /// <summary>
    /// False while the test runs.
    /// </summary>
    private bool testRunning;



    /// <summary>
    /// Press C to start a check.
    /// </summary>
    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.C))
        {
            this.Check();
        }
    }

    public void Check()
    {
        // Each step sends the room name to the server first, but only while in a named room.
        OpDebugRoom();

        this.playersOnCheck = new Dictionary<int, CheckResult>();
        this.resultCount = 0;
        // One reply per player to CheckMasterAllRpc plus one from the MasterClient to
        // CheckMasterOnlyRpc. For example, 4 players gives 5.
        this.expectedResultCount = PhotonNetwork.playerList.Length + 1;
        this.problems = 0;

        this.playerListChangesSinceStart = 0;
        this.testRunning = true;

        foreach (PhotonPlayer player in PhotonNetwork.playerList)
        {
            // Only players present now are counted. Replies from later joiners are still checked
            // for problems but never add to resultCount.
            this.playersOnCheck.Add(player.ID, new CheckResult());    // Mark all players as "so far unknown" result
        }
        // The other checks compare every reply with this ID, so a master switch during the test
        // counts as a problem.
        this.masterClientOnStart = PhotonNetwork.masterClient.ID;
        print(" PhotonNetwork.networkingPeer.mAppId:" + PhotonNetwork.networkingPeer.mAppId);
        print("PhotonNetwork.networkingPeer.mAppVersion:" + PhotonNetwork.networkingPeer.mAppVersion);
        print("PhotonNetwork.room:" + PhotonNetwork.room);
        print("DateTime.UtcNow:" + DateTime.UtcNow);
        Debug.Log(string.Format("CheckMasterClient: This actorNr: {1} Master: {2} Checking players: {0}. ", this.getPlayerIdList(), PhotonNetwork.player.ID, this.masterClientOnStart));

        this.photonView.RPC("CheckMasterAllRpc", PhotonTargets.All);     // every player replies and tell us WHO they think is the MC
        this.photonView.RPC("CheckMasterOnlyRpc", PhotonTargets.MasterClient);  // The MasterClient tells us WHO it is. The rpc-target is the real MC.

        // This is not cancelled when the check finishes early. It logs only if the counts differ,
        // and it always clears testRunning.
        this.Invoke("CheckMasterTimeout", 8f);
    }

    public void OpDebugRoom()
    {
        if (PhotonNetwork.room == null || string.IsNullOrEmpty(PhotonNetwork.room.name))
        {
            return;
        }

        string info = PhotonNetwork.room.name;

        Dictionary<byte, object> data = new Dictionary<byte, object>();
        // Key 255 carries the room name. The last argument sends the operation reliably.
        data[(byte)255] = info;
        ((ExitGames.Client.Photon.PhotonPeer)PhotonNetwork.networkingPeer).OpCustom((byte)223, data, true);
    }

    private string getPlayerIdList()
    {
        string[] stringMe = new string[PhotonNetwork.playerList.Length];

        for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
        {
            PhotonPlayer player = PhotonNetwork.playerList[i];
            stringMe[i] = player.ID.ToString();
        }

        return string.Join(",", stringMe);
    }

    void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        if (this.testRunning)
        {
            this.playerListChangesSinceStart++;
            Debug.Log(string.Format("CheckMasterClient: Player {0} left! .", otherPlayer.ID));
        }
    }

    void OnPhotonPlayerConnected(PhotonPlayer otherPlayer)
    {
        if (this.testRunning)
        {
            this.playerListChangesSinceStart++;
            Debug.Log(string.Format("CheckMasterClient: Player {0} joined! .", otherPlayer.ID));
        }
    }

    void CheckIfFinished()
    {
        // The check finishes only on an exact match. A reply counted past the expected total
        // leaves it to the timeout.
        if (this.resultCount == this.expectedResultCount)
        {
            Debug.Log(string.Format("CheckMasterClient: Got expected number of responses. {0} problems were detected and logged. Done.", this.problems));
            this.testRunning = false;
        }
    }

    void CheckMasterTimeout()
    {
        if (this.resultCount != this.expectedResultCount)
        {
            Debug.Log(string.Format("CheckMasterClient: By now, the test should be done but wasn't. {0} problems were detected and logged. {1} out of {2} expected replies came. {3} player joined or left. Final playerList: {4}.", this.problems, this.resultCount, this.expectedResultCount, this.playerListChangesSinceStart, this.getPlayerIdList()));
        }

        this.testRunning = false;
    }




    [RPC]
    public void CheckMasterAllRpc(PhotonMessageInfo pmi)
    {
        // The reply goes only to the client that asked, with this client's view of who is master.
        this.photonView.RPC("CheckMasterAllReply", pmi.sender, PhotonNetwork.isMasterClient, PhotonNetwork.masterClient.ID);
    }

    [RPC]
    public void CheckMasterOnlyRpc(PhotonMessageInfo pmi)
    {
        this.photonView.RPC("CheckMasterOnlyReply", pmi.sender, PhotonNetwork.isMasterClient, PhotonNetwork.masterClient.ID);
    }

    [RPC]
    public void CheckMasterAllReply(bool remoteIsMaster, int remoteMaster, PhotonMessageInfo pmi)
    {
        int playerId = pmi.sender.ID;
        // Replies from players unknown at start skip the count but still go through the checks
        // below.
        if (this.playersOnCheck.ContainsKey(playerId))
        {
            this.playersOnCheck[playerId].CountReply(remoteIsMaster);
            this.resultCount++;
        }

        // The three checks are independent, so one reply can add up to three problems.
        if (playerId == this.masterClientOnStart && !remoteIsMaster)
        {
            Debug.Log(string.Format("CheckMasterClient: The expected Master Client {0} did not agree about being the MC.", playerId));
            this.problems++;
        }

        if (remoteIsMaster && playerId != this.masterClientOnStart)
        {
            Debug.Log(string.Format("CheckMasterClient: Client {0} sent it's the MC while this client expected {1} to be the MC.", playerId, this.masterClientOnStart));
            this.problems++;
        }

        if (remoteMaster != this.masterClientOnStart)
        {
            Debug.Log(string.Format("CheckMasterClient: Client {0} selected {2} as MC. This client says it's {1}.", playerId, this.masterClientOnStart, remoteMaster));
            this.problems++;
        }

        this.CheckIfFinished();
    }

    [RPC]
    public void CheckMasterOnlyReply(bool remoteIsMaster, int remoteMaster, PhotonMessageInfo pmi)
    {
        int playerId = pmi.sender.ID;
        if (this.playersOnCheck.ContainsKey(playerId))
        {
            this.playersOnCheck[playerId].CountReply(remoteIsMaster);
            this.resultCount++;
        }

        // This RPC targets the server's MasterClient. A false here means the sender disagrees with
        // the server.
        if (!remoteIsMaster)
        {
            Debug.Log(string.Format("CheckMasterClient: Server's MC is: {0}. That client says it isn't MC.", playerId));
            this.problems++;
        }

        if (remoteMaster != this.masterClientOnStart)
        {
            Debug.Log(string.Format("CheckMasterClient: Server's MC is: {0}. It replied with '{2} is MC'. This client selected {1} as MC.", playerId, this.masterClientOnStart, remoteMaster));
            this.problems++;
        }

        this.CheckIfFinished();
    }
}

/// <summary>
/// Result-container for the CheckMasterClient test. Contains count for "true" and "false" replies.
/// </summary>
public class CheckResult
{
    /// <summary>
    /// How many players replied with "I am master".
    /// </summary>
    public int trueReplies;

    /// <summary>
    /// How many "I am not master" replies we got.
    /// </summary>
    public int falseReplies;

    /// <summary>
    /// Counts the booleans in replies to determine if all players agree about someone being MC...
    /// </summary>
    /// <param name="remoteIsMaster">State of remote MasterClient flag.</param>
    public void CountReply(bool remoteIsMaster)
    {
        // A player answering both RPCs, as the master does, is counted twice in its own
        // CheckResult.
        if (remoteIsMaster)
        {
            this.trueReplies++;
        }
        else
        {
            this.falseReplies++;
        }
    }
}
