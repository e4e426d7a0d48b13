/*
 * Keeps a list of weapon objects, shows one at a time and cycles through it with the "2" key
 * (forward) and the "1" key (backward), wrapping at both ends. Awake hides every child and
 * inventory weapon, then shows the one at index. Each switch runs a coroutine that deselects,
 * waits SwitchTime, plays takeInAudio, swaps the active objects and selects. The canSwitch flag
 * blocks new switches until that coroutine finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("FPS system/Weapon System/WeaponManager")]
[RequireComponent(typeof(AudioSource))]
[System.Serializable]
public class WeaponManager : MonoBehaviour
{
    public List<WeaponScript> weaponInventory;
    public List<WeaponScript> allWeapons;
    public float SwitchTime = 0.5f;
    [HideInInspector]
    public WeaponScript SelectedWeapon;
    public int index;
    public AudioClip takeInAudio;
    GameObject defaultPrimaryWeap;
    GameObject defaultSecondaryWeap;
    /// <summary>
    /// Stays false until TakeFirstWeapon runs; it is cleared for the length of each switch.
    /// </summary>
    bool canSwitch;

    public virtual void Awake()
    {
        //turn off all childs
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }

        //turn off all weapons
        for (int i = 0; i < weaponInventory.Count; i++) {
            weaponInventory[i].gameObject.SetActive(false);
        }

        // Index must already be a valid position, so an empty inventory throws here.
        TakeFirstWeapon(weaponInventory[index].gameObject);
    }

    public virtual void Update()
    {
        // Input is ignored while time is paused, that is, with timeScale below 0.01.
        if (Time.timeScale >= 0.01f)
        {
            // Index changes as soon as a switch starts, so during SwitchTime this already names
            // the incoming weapon.
            SelectedWeapon = weaponInventory[index];

            if (weaponInventory.Count < 2) return;

            if (Input.GetKeyDown("2") && canSwitch)
            {
                if (index < weaponInventory.Count - 1)
                {
                    StartCoroutine(SwitchWeapons(weaponInventory[index].gameObject, weaponInventory[index + 1].gameObject));
                    index++;
                }
                else
                {
                    // Wraps forward: with 3 weapons and index 2, this goes from the weapon at 2 to
                    // the one at 0.
                    StartCoroutine(SwitchWeapons(weaponInventory[weaponInventory.Count - 1].gameObject, weaponInventory[0].gameObject));
                    index = 0;
                }
            }

            if (Input.GetKeyDown("1") && canSwitch)
            {
                if (index > 0)
                {
                    StartCoroutine(SwitchWeapons(weaponInventory[index].gameObject, weaponInventory[index - 1].gameObject));
                    index--;
                }
                else
                {
                    StartCoroutine(SwitchWeapons(weaponInventory[0].gameObject, weaponInventory[weaponInventory.Count - 1].gameObject));
                    index = weaponInventory.Count - 1;
                }
            }
        }
    }

    public virtual void TakeFirstWeapon(GameObject nextWeapon)
    {            
        audio.clip = takeInAudio; audio.Play();

        nextWeapon.SetActive(true);
        nextWeapon.SendMessage("selectWeapon");

        canSwitch = true;
    }

    public virtual IEnumerator SwitchWeapons(GameObject currentWeapon, GameObject nextWeapon)
    {
        bool selected = true;
        canSwitch = false;
        
        // Only an active weapon is told to deselect.
        if (currentWeapon.activeSelf == selected) currentWeapon.SendMessage("deselectWeapon");            
       
        yield return new WaitForSeconds(SwitchTime);           
        
        audio.clip = takeInAudio; audio.Play();

        currentWeapon.SetActive(false);
        nextWeapon.SetActive(true);
        nextWeapon.SendMessage("selectWeapon");      
               
        // Lets the next key press start a switch.
        canSwitch = true;
    }
}
