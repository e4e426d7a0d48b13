// Stand-in for the networking SDK (classic PUN): the view component and the script base class.
using UnityEngine;

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView
		{
			get { return GetComponent<PhotonView>(); }
		}
	}
}

public class PhotonView : MonoBehaviour
{
	int id;
	PhotonPlayer ownerPlayer;
	bool assigned;
	// Made by Object.Instantiate from another view.
	internal bool isCopy;

	protected override void OnCopied()
	{
		isCopy = true;
	}

	// The id and owner are settled on first use (Awake, or an earlier Awake of a script beside it):
	// inside PhotonNetwork.Instantiate they come from the local player; otherwise a view added to the
	// scene gets a scene id and no owner, and a plain copy keeps what it copied (id 0 from a prefab).
	internal void Assign()
	{
		if (assigned) return;
		assigned = true;
		PhotonNetwork.AssignView(this, ref id, ref ownerPlayer);
	}

	void Awake()
	{
		Assign();
	}

	public int viewID
	{
		get { Assign(); return id; }
	}

	public PhotonPlayer owner
	{
		get { Assign(); return ownerPlayer; }
	}

	public bool isMine
	{
		get
		{
			Assign();
			return ownerPlayer != null ? ownerPlayer == PhotonNetwork.player : PhotonNetwork.isMasterClient;
		}
	}

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.Rpc(this, methodName, target == PhotonTargets.All || (target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient), parameters);
	}

	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		PhotonNetwork.Rpc(this, methodName, targetPlayer != null && targetPlayer == PhotonNetwork.player, parameters);
	}
}
