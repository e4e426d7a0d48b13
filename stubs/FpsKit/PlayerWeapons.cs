// Stand-in for the outside FPS kit's PlayerWeapons script: only the fields FPSPlayer reads.
using UnityEngine;

public class PlayerWeapons : MonoBehaviour
{
	public GameObject[] weaponOrder;
	public int currentWeapon;
	public bool switching;
	public int totalWeapons;
	public int maxWeapons;
}
