// Stand-in for the outside FPS kit's WeaponScript: receives WeaponManager's selectWeapon/deselectWeapon messages.
using UnityEngine;

public class WeaponScript : MonoBehaviour
{
	public void selectWeapon()
	{
		enabled = true;
	}

	public void deselectWeapon()
	{
		enabled = false;
	}
}
