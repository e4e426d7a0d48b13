// Stand-in for the networking SDK (classic PUN): one local client, in process. Rooms live in
// memory; server replies and callbacks come on the next frame tick (Engine.OnFrame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class PhotonNetwork
{
	const int SendEveryFrames = 5;

	static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
	static readonly List<PhotonView> views = new List<PhotonView>();
	static List<Action> replies = new List<Action>();
	static NetworkingPeer peer;
	static PhotonPlayer localPlayer;
	static Room currentRoom;
	static ConnectionState state;
	static long ticks;
	static int lastSceneViewID, lastOwnedViewID;
	static bool instantiating;

	static PhotonNetwork()
	{
		ResetState();
		Engine.OnFrame += Tick;
		Engine.OnReset += ResetState;
	}

	static void ResetState()
	{
		rooms.Clear();
		views.Clear();
		replies = new List<Action>();
		peer = new NetworkingPeer();
		localPlayer = new PhotonPlayer(-1);
		currentRoom = null;
		state = ConnectionState.Disconnected;
		ticks = 0;
		lastSceneViewID = 0;
		lastOwnedViewID = 0;
		instantiating = false;
	}

	public static NetworkingPeer networkingPeer { get { return peer; } }
	public static ConnectionState connectionState { get { return state; } }
	public static bool connected { get { return state == ConnectionState.Connected; } }
	public static PhotonPlayer player { get { return localPlayer; } }
	public static Room room { get { return currentRoom; } }
	public static PhotonPlayer masterClient { get { return currentRoom == null ? null : currentRoom.master; } }
	public static bool isMasterClient { get { return currentRoom != null && currentRoom.master == localPlayer; } }

	public static PhotonPlayer[] playerList
	{
		get { return currentRoom == null ? new PhotonPlayer[0] : currentRoom.players.ToArray(); }
	}

	public static string playerName
	{
		get { return localPlayer.name; }
		set { localPlayer.name = value ?? string.Empty; }
	}

	// The stand-in's clock: seconds of frames since the network state began, at millisecond steps.
	public static double time
	{
		get { return Math.Round(ticks * (double)Engine.FixedStep, 3); }
	}

	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (state != ConnectionState.Disconnected)
		{
			Engine.Log("network stand-in: ConnectUsingSettings ignored, already " + state);
			return false;
		}
		state = ConnectionState.Connecting;
		peer.mAppVersion = gameVersion;
		// Only the state changes, on the next tick; PUN also calls connection callbacks such as
		// OnConnectedToPhoton, which this stub never broadcasts.
		Reply(delegate { state = ConnectionState.Connected; });
		return true;
	}

	public static RoomInfo[] GetRoomList()
	{
		List<RoomInfo> list = new List<RoomInfo>();
		foreach (Room r in rooms.Values)
		{
			if (!r.visible) continue;
			Hashtable lobbyProps = new Hashtable();
			foreach (string key in r.lobbyKeys)
				if (r.customProperties.ContainsKey(key)) lobbyProps[key] = r.customProperties[key];
			list.Add(new RoomInfo(r.name, lobbyProps));
		}
		return list.ToArray();
	}

	public static bool CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers, Hashtable customRoomProperties, string[] propsToListInLobby)
	{
		if (!CanEnterRoom("CreateRoom")) return false;
		string name = roomName ?? Guid.NewGuid().ToString();
		Room created = new Room(name, isVisible, isOpen, customRoomProperties, propsToListInLobby);
		Reply(delegate
		{
			rooms[name] = created;
			Enter(created);
			Broadcast("OnCreatedRoom", null);
			Broadcast("OnJoinedRoom", null);
		});
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		if (!CanEnterRoom("JoinRoom")) return false;
		Reply(delegate
		{
			Room found;
			if (roomName == null || !rooms.TryGetValue(roomName, out found) || !found.open)
			{
				Broadcast("OnPhotonJoinRoomFailed", null);
				return;
			}
			Enter(found);
			Broadcast("OnJoinedRoom", null);
		});
		return true;
	}

	public static bool LeaveRoom()
	{
		if (currentRoom == null)
		{
			Engine.Log("network stand-in: LeaveRoom ignored, not in a room");
			return false;
		}
		Room left = currentRoom;
		Reply(delegate
		{
			if (currentRoom != left) return;
			left.players.Remove(localPlayer);
			if (left.players.Count == 0) rooms.Remove(left.name);
			if (left.master == localPlayer) left.master = null;
			currentRoom = null;
			localPlayer.ID = -1;
			Broadcast("OnLeftRoom", null);
		});
		return true;
	}

	// Loads the prefab from Resources and clones it with views owned by the local player.
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		if (currentRoom == null)
		{
			Engine.Log("network stand-in: Instantiate of " + prefabName + " failed, not in a room");
			return null;
		}
		GameObject prefab = Resources.Load(prefabName) as GameObject;
		if (prefab == null)
		{
			Engine.Log("network stand-in: Instantiate failed, no prefab named " + prefabName + " in Resources");
			return null;
		}
		// PUN refuses a prefab without a PhotonView, logging an error and returning null; this
		// stub instead adds one to the prefab itself and goes on.
		if (prefab.GetComponent<PhotonView>() == null) prefab.AddComponent<PhotonView>();
		GameObject go;
		instantiating = true;
		try
		{
			go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
			foreach (PhotonView v in go.GetComponentsInChildren<PhotonView>()) v.Assign();
		}
		finally
		{
			instantiating = false;
		}
		go.SendMessage("OnPhotonInstantiate", new PhotonMessageInfo(localPlayer), SendMessageOptions.DontRequireReceiver);
		return go;
	}

	static bool CanEnterRoom(string operation)
	{
		if (connected && currentRoom == null) return true;
		Engine.Log("network stand-in: " + operation + " ignored, " + (connected ? "already in a room" : "not connected"));
		return false;
	}

	// One client only: whoever enters is the room's only player and so its master.
	static void Enter(Room r)
	{
		currentRoom = r;
		localPlayer.ID = ++r.lastActorID;
		r.players.Add(localPlayer);
		if (r.master == null) r.master = localPlayer;
	}

	static void Reply(Action a)
	{
		replies.Add(a);
	}

	static void Broadcast(string message, object arg)
	{
		foreach (GameObject go in new List<GameObject>(Engine.SceneObjects))
		{
			if (arg == null) go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
			else go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}

	static void Tick()
	{
		ticks++;
		List<Action> due = replies;
		replies = new List<Action>();
		foreach (Action a in due) a();
		if (currentRoom != null && ticks % SendEveryFrames == 0) Serialize();
	}

	// Each send tick the views this client controls write their state; no one else reads it.
	static void Serialize()
	{
		views.RemoveAll(v => v == null);
		PhotonMessageInfo info = new PhotonMessageInfo(localPlayer);
		foreach (PhotonView v in views.ToArray())
		{
			if (v == null || !v.isMine || !v.gameObject.activeInHierarchy) continue;
			PhotonStream stream = new PhotonStream(true);
			foreach (UnityEngine.MonoBehaviour mb in v.GetComponents<UnityEngine.MonoBehaviour>())
				Engine.CallMethod(mb, "OnPhotonSerializeView", stream, info);
		}
	}

	internal static void AssignView(PhotonView view, ref int id, ref PhotonPlayer owner)
	{
		if (instantiating)
		{
			owner = localPlayer;
			id = localPlayer.ID * 1000 + ++lastOwnedViewID;
		}
		else if (view.isCopy)
		{
			return;
		}
		else
		{
			id = ++lastSceneViewID;
		}
		views.Add(view);
	}

	// Runs the [RPC] method on every script of the view's object when this client is a target;
	// a last PhotonMessageInfo parameter gets the local player as sender.
	internal static void Rpc(PhotonView view, string methodName, bool local, object[] parameters)
	{
		if (currentRoom == null)
		{
			Engine.Log("network stand-in: RPC " + methodName + " dropped, not in a room");
			return;
		}
		// RPCs that target only other clients are dropped here, whereas PUN would send them to
		// those clients.
		if (!local) return;
		object[] args = parameters ?? new object[0];
		bool found = false;
		foreach (UnityEngine.MonoBehaviour mb in view.GetComponents<UnityEngine.MonoBehaviour>())
		{
			bool withInfo;
			MethodInfo mi = FindRpc(mb, methodName, args, out withInfo);
			if (mi == null) continue;
			found = true;
			object[] callArgs = args;
			if (withInfo)
			{
				callArgs = new object[args.Length + 1];
				args.CopyTo(callArgs, 0);
				callArgs[args.Length] = new PhotonMessageInfo(localPlayer);
			}
			object result = mi.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, callArgs, null);
			if (result is IEnumerator) mb.StartCoroutine((IEnumerator)result);
		}
		if (!found) Engine.Log("network stand-in: no [RPC] method " + methodName + " taking these arguments on " + view.gameObject.name);
	}

	static MethodInfo FindRpc(object target, string name, object[] args, out bool withInfo)
	{
		for (Type t = target.GetType(); t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
		{
			foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (mi.Name != name || !mi.IsDefined(typeof(RPC), true)) continue;
				ParameterInfo[] ps = mi.GetParameters();
				withInfo = ps.Length == args.Length + 1 && ps[args.Length].ParameterType == typeof(PhotonMessageInfo);
				if (ps.Length != args.Length && !withInfo) continue;
				if (Engine.ArgsFit(mi, args)) return mi;
			}
		}
		withInfo = false;
		return null;
	}
}
