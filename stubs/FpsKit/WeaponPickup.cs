// Stand-in for the outside FPS kit's WeaponPickup script: only the fields FPSPlayer reads (no PickUpItem receiver).
using UnityEngine;

public class WeaponPickup : MonoBehaviour
{
	public int weaponNumber;
	public Texture2D weaponPickupReticle;
	public bool removeOnUse;
}
