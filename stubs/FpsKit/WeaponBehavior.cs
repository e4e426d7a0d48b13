// Stand-in for the outside FPS kit's WeaponBehavior script: only the fields FPSPlayer reads.
using UnityEngine;

public class WeaponBehavior : MonoBehaviour
{
	public bool canZoom = true;
	public float meleeSwingDelay;
	public bool unarmed;
	public int bulletsPerClip;
	public int bulletsToReload;
	public float reloadLastStartTime;
	public float reloadLastTime;
	public bool showAimingCrosshair = true;
	public bool lastReload;
	public bool addsToTotalWeaps;
	public bool haveWeapon;
	public bool dropWillDupe;
}
