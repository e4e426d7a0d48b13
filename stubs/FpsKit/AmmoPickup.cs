// Stand-in for the outside FPS kit's AmmoPickup script: only the reticle FPSPlayer reads (no PickUpItem receiver).
using UnityEngine;

public class AmmoPickup : MonoBehaviour
{
	public Texture2D ammoPickupReticle;
}
