// Stand-in for the outside FPS kit's HealthPickup script: only the reticle FPSPlayer reads (no PickUpItem receiver).
using UnityEngine;

public class HealthPickup : MonoBehaviour
{
	public Texture2D healthPickupReticle;
}
