// Stand-in for the networking SDK (classic PUN): plain data types of one local client, in process.
using System.Collections;
using System.Collections.Generic;
using System.Text;

public enum PhotonTargets { All, Others, MasterClient }

public enum ConnectionState { Disconnected, Connecting, Connected }

public class PhotonPlayer
{
	public int ID { get; internal set; }
	public string name { get; internal set; }
	public readonly Hashtable customProperties = new Hashtable();

	internal PhotonPlayer(int id)
	{
		ID = id;
		name = string.Empty;
	}

	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		// Changes are only merged into this local table; the SDK's PhotonPlayer also sends them to
		// the server, so other clients see them.
		Extensions.Merge(customProperties, propertiesToSet);
	}

	public override string ToString()
	{
		return "#" + ID + " '" + name + "'";
	}
}

public class RoomInfo
{
	public string name { get; private set; }
	public Hashtable customProperties { get; private set; }

	internal RoomInfo(string name, Hashtable properties)
	{
		this.name = name;
		customProperties = properties;
	}

	public override string ToString()
	{
		return "Room '" + name + "' " + customProperties.ToStringFull();
	}
}

public class Room : RoomInfo
{
	internal readonly bool visible, open;
	internal readonly string[] lobbyKeys;
	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	internal PhotonPlayer master;
	internal int lastActorID;

	internal Room(string name, bool visible, bool open, Hashtable properties, string[] lobbyKeys)
		: base(name, properties == null ? new Hashtable() : (Hashtable)properties.Clone())
	{
		this.visible = visible;
		this.open = open;
		this.lobbyKeys = lobbyKeys ?? new string[0];
	}

	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		// As with the player, the change stays local; in the SDK, room property changes also go to
		// the server.
		Extensions.Merge(customProperties, propertiesToSet);
	}
}

public class PhotonMessageInfo
{
	public readonly PhotonPlayer sender;

	internal PhotonMessageInfo(PhotonPlayer sender)
	{
		this.sender = sender;
	}

	public override string ToString()
	{
		return "[PhotonMessageInfo: sender " + sender + "]";
	}
}

public class PhotonStream
{
	readonly List<object> data = new List<object>();
	int readIndex;

	public bool isWriting { get; private set; }

	internal PhotonStream(bool write)
	{
		isWriting = write;
	}

	public void SendNext(object obj)
	{
		if (isWriting) data.Add(obj);
	}

	public object ReceiveNext()
	{
		if (isWriting || readIndex >= data.Count) return null;
		return data[readIndex++];
	}
}

public static class Extensions
{
	public static string ToStringFull(this IDictionary origin)
	{
		if (origin == null) return "null";
		StringBuilder sb = new StringBuilder("{");
		foreach (DictionaryEntry e in origin)
		{
			if (sb.Length > 1) sb.Append(", ");
			sb.Append(e.Key).Append('=').Append(e.Value);
		}
		return sb.Append('}').ToString();
	}

	// Properties are merged key by key; a null value removes the key. The callers pass the
	// room's own table back in, so the keys are copied before writing.
	internal static void Merge(Hashtable target, Hashtable propertiesToSet)
	{
		if (propertiesToSet == null) return;
		foreach (object key in new ArrayList(propertiesToSet.Keys))
		{
			object value = propertiesToSet[key];
			if (value == null) target.Remove(key);
			else target[key] = value;
		}
	}
}

namespace ExitGames.Client.Photon
{
	public class PhotonPeer
	{
		// No server exists: an operation is only noted.
		public virtual bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable)
		{
			// This only logs the operation and returns true. The SDK's peer queues the operation
			// for sending to the server.
			UnityEngine.Engine.Log("network stand-in: operation " + customOpCode + " with " + (customOpParameters == null ? 0 : customOpParameters.Count) + " parameter(s) noted, no server to send it to");
			return true;
		}
	}
}

public class NetworkingPeer : ExitGames.Client.Photon.PhotonPeer
{
	public string mAppId = "local";
	public string mAppVersion = string.Empty;
}
