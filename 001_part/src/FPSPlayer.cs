/*
 * Drives a first-person player through Unity's per-frame callbacks. It tracks health, handles aim
 * zoom and crosshair visibility, and reacts to pickups in front of the camera, all tied to weapon
 * and walker components on the same object. Start restores saved health from PlayerPrefs, sets
 * global physics layer rules and creates the fade, health, help and crosshair GUI objects that
 * later methods depend on. Update handles pause and picks a zoom timing from the Ironsights mode.
 * FixedUpdate uses that timing for aiming and raycasts for usable items, and ApplyDamage,
 * HealPlayer and Die keep hit points, the health text and the saved "health" value in step.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class FPSPlayer : MonoBehaviour
{
    /// <summary>
    /// Found once in Start; FixedUpdate reads g.player.isInCar every physics step, so a Game object
    /// must exist in the scene.
    /// </summary>
    private Game g;
    // Public class variables
    [HideInInspector]
    public GameObject[] children;
    [HideInInspector]
    public GameObject weaponCameraObj;
    [HideInInspector]
    public GameObject weaponObj;
    [HideInInspector]
    public GameObject painFadeObj;
    [HideInInspector]
    public GameObject levelLoadFadeObj;
    [HideInInspector]
    public GameObject healthGuiObj, healthGuiObjInstance;
    [HideInInspector]
    public GameObject helpGuiObj, helpGuiObjInstance;
    [HideInInspector]
    public GameObject PickUpGuiObj;
    [HideInInspector]
    public GameObject PickUpGuiObjGuiObjInstance;
    [HideInInspector]
    public GameObject CrosshairGuiObj, CrosshairGuiObjInstance;
    [HideInInspector]
    private AudioSource[] aSources;
    private Transform mainCamTransform;
    /// <summary>
    /// The inspector value is only the default; Start replaces it with a saved "health" above 1,
    /// and ApplyDamage and HealPlayer store each change back to PlayerPrefs.
    /// </summary>
    public float hitPoints = 100;
    public float maximumHitPoints = 100;
    /// <summary>
    /// Earliest Time.time at which another pain sound may play; starting at -1 lets the first hit
    /// always pass the check.
    /// </summary>
    private float gotHitTimer = -1;
    public  Color PainColor = new Color(0.75f, 0.0f, 0.0f, 0.5f);
    public  float painScreenKickAmt = 0.016f;
    // Bullet time settings
    public  float bulletTimeSpeed = 0.35f;
    /// <summary>
    /// Holds the time scale that was active when pause was pressed, so unpausing returns to it (for
    /// example to a slowed bullet-time scale rather than 1).
    /// </summary>
    private float pausedTime;
    [HideInInspector]
    public bool bulletTimeActive;
    // Aiming variables and settings
    private float zoomStopTime;
    /// <summary>
    /// Set false while zoomed; when zoom ends it flips back once and stamps zoomStopTime, which
    /// delays the crosshair's return by 0.2 seconds.
    /// </summary>
    private bool zoomBtnState = true;
    [HideInInspector]
    public bool zoomed;
    private bool zoomStartState;
    /// <summary>
    /// Press time of the zoom key; zoomEnd minus zoomStart gives the hold length that decides
    /// whether release ends the zoom.
    /// </summary>
    private float zoomStart = -2;
    private float zoomEnd;
    private bool zoomEndState;
    /// <summary>
    /// Overwritten each frame in Update from the Ironsights zoom mode, so this initial value only
    /// matters before the first Update.
    /// </summary>
    private float zoomDelay = 0.4f;
    /// <summary>
    /// True while a pickup texture is on the crosshair; it lets FixedUpdate restore the aiming
    /// reticle once instead of every step.
    /// </summary>
    private bool crosshairTextureState;
    public  bool crosshairEnabled = true;
    /// <summary>
    /// Mirrors whether the crosshair GUITexture is enabled, so enable and disable calls happen only
    /// on a change.
    /// </summary>
    private bool crosshairVisibleState = true;        
    // GUI texture declaractions
    public Texture2D aimingReticle;
    public Texture2D pickupReticle, swapReticle, noPickupReticle;
    /// <summary>
    /// Chosen in FixedUpdate from the pickup under the crosshair and applied by
    /// UpdateReticle(false).
    /// </summary>
    private Texture2D pickupTex;
    // Weapon manipulation setup
    public  bool useSwapReticle = true;
    public  float pickupReachDist = 2.2f;
    /// <summary>
    /// Its alpha becomes 0.5 in Start, giving pickup reticles a fixed half-transparent tint apart
    /// from reticleColor.
    /// </summary>
    private Color pickupReticleColor = Color.white;
    private Color reticleColor = Color.white;
    [HideInInspector]
    public LayerMask rayMask;
    /// <summary>
    /// Edge latch for the use key: cleared while the key is held and set again only when it is
    /// released, so one press activates one item.
    /// </summary>
    private bool pickUpBtnState = true;        
    // Game restart variables
    [HideInInspector]
    public bool restarting;
    // Sound bites setup
    public  AudioClip painLittle;
    public  AudioClip painBig;
    public  AudioClip painDrown;
    public  AudioClip gasp;
    public  AudioClip catchBreath;
    public  AudioClip die;
    public  AudioClip dieDrown;
    public  AudioClip jumpfx;
    public  AudioClip enterBulletTimeFx;
    public  AudioClip exitBulletTimeFx;
    // Movement input axis settings
    public bool useAxisInput = false;
    // Hotkeys input setup
    public KeyCode moveForward;
    public KeyCode moveBack;
    public KeyCode strafeLeft;
    public KeyCode strafeRight;
    public KeyCode jump;
    public KeyCode crouch;
    public KeyCode sprint;
    public KeyCode fire;
    public KeyCode zoom;
    public KeyCode reload;
    public KeyCode fireMode;
    public KeyCode holsterWeapon;
    public KeyCode selectNextWeapon;
    public KeyCode selectPreviousWeapon;
    public KeyCode selectWeapon1;
    public KeyCode selectWeapon2;
    public KeyCode selectWeapon3;
    public KeyCode selectWeapon4;
    public KeyCode selectWeapon5;
    public KeyCode selectWeapon6;
    public KeyCode selectWeapon7;
    public KeyCode selectWeapon8;
    public KeyCode selectWeapon9;
    public KeyCode selectWeapon10;
    public KeyCode dropWeapon;
    public KeyCode use;
    public KeyCode moveObject;
    public KeyCode throwObject;
    public KeyCode enterBulletTime;
    public KeyCode showHelp;
    public KeyCode restartScene;        
    public KeyCode pauseGame;
    public KeyCode exitGame;
    // Set various variables and instances
    void Start()
    {
        // Looks up the Game object. In the next check, PlayerPrefs.GetInt returns 0 when no
        // "health" key exists, so a fresh game keeps the inspector hitPoints, and a saved value of
        // 1 or less is ignored as well.
        g = FindObjectOfType(typeof(Game)) as Game;
        // Check for saved playerprefs
        if (PlayerPrefs.GetInt("health") > 1)
            hitPoints = PlayerPrefs.GetInt("health");
        mainCamTransform = Camera.main.transform;
        // Set time back to normal
        Time.timeScale = 1f;
        // Set phsyics layer collisions
        Physics.IgnoreLayerCollision(11, 12);
        // These calls change the project-wide collision matrix, so they affect every object on
        // these layers, not only the player.
        Physics.IgnoreLayerCollision(12, 12);
        Physics.IgnoreLayerCollision(11, 9);
        Physics.IgnoreLayerCollision(9, 13);
        Physics.IgnoreLayerCollision(8, 13);
        Physics.IgnoreLayerCollision(8, 12);
        Physics.IgnoreLayerCollision(8, 11);
        Physics.IgnoreLayerCollision(8, 10);
        Physics.IgnoreLayerCollision(8, 9);
        // Fade in from black to start game
        GameObject levelLoadFadeObjInst = Instantiate(levelLoadFadeObj) as GameObject;
        // Each fade is a new instance of the prefab; Die creates another one with the last
        // argument false.
        levelLoadFadeObjInst.GetComponent<LevelLoadFade>().FadeAndLoadLevel(Color.black, 2f, true);
        // Initialize the GUI
        healthGuiObjInstance = Instantiate(healthGuiObj, Vector3.zero, transform.rotation) as GameObject;
        helpGuiObjInstance = Instantiate(helpGuiObj, Vector3.zero, transform.rotation) as GameObject;
        // GUITexture objects are placed in viewport coordinates, so (0.5, 0.5) centres the
        // crosshair on screen.
        CrosshairGuiObjInstance = Instantiate(CrosshairGuiObj, new Vector3(0.5f, 0.5f, 0f), transform.rotation) as GameObject;
        // When the crosshair is disabled, the alpha of 0 is written straight away because
        // FixedUpdate only rewrites the colour while a weapon shows its aiming crosshair.
        pickupReticleColor.a = 0.5f;
        if (crosshairEnabled)
            reticleColor.a = 0.25f;
        else
        {
            reticleColor.a = 0;
            // The crosshair is only made invisible through alpha, not disabled; FixedUpdate keeps
            // that alpha at 0 while crosshairEnabled is false.
            CrosshairGuiObjInstance.GetComponent<GUITexture>().color = reticleColor;
        }
        // GetComponentsInChildren includes the root's own HealthText, and index 1 needs at least a
        // second one in the hierarchy; both get the starting value.
        HealthText healthText = healthGuiObjInstance.GetComponent<HealthText>();
        HealthText[] healthTextChild = healthGuiObjInstance.GetComponentsInChildren<HealthText>();
        healthText.healthGui = hitPoints;
        healthTextChild[1].healthGui = hitPoints;
    }
    // Update keyboard input
    void Update()
    {
        // Bring in scripts
        Ironsights ironsights = GetComponent<Ironsights>();        
        // Bring in audio clips
        AudioSource[] aSources = GetComponents<AudioSource>();
        AudioSource aSrc = aSources[0];
        // Listen for pausegame keypress
        if (Input.GetKeyDown(pauseGame))
        {
            // Update still runs at a time scale of 0 while FixedUpdate stops, so the pause key can
            // always undo the pause.
            if (Time.timeScale > 0.0f)
            {
                pausedTime = Time.timeScale;
                Time.timeScale = 0.0f; // Pause game
            }
            else
                Time.timeScale = pausedTime; // Unpause game
        }
        // Change the delay in ironsights depending on the zoommode of the rifle
        switch (ironsights.zoomMode)
        {
            // zoomDelay sets how long a hold may last before releasing the key ends the zoom: 0.4
            // allows a tap to toggle and a long hold to end on release, 0 ends zoom on every
            // release, and 999 in effect leaves only press-to-toggle.
            case Ironsights.zoomType.both:
                zoomDelay = 0.4f;
                break;
            case Ironsights.zoomType.hold:
                zoomDelay = 0.0f;
                break;
            case Ironsights.zoomType.toggle:
                zoomDelay = 999;
                break;
        }    
    }

    /// <summary>
    /// Hides the crosshair; FixedUpdate returns early while the player is in a car, so nothing
    /// turns it back on until exitCar.
    /// </summary>
    void enterCar()
    {
        CrosshairGuiObjInstance.GetComponent<GUITexture>().enabled = false;
    }

    void exitCar()
    {
        CrosshairGuiObjInstance.GetComponent<GUITexture>().enabled = true;       
    }

    // update and check for input
    void FixedUpdate()
    {
        // Both early returns skip all zoom, crosshair and pickup handling, leaving every latch and
        // state field as it was.
        if (g.player.isInCar)
        {
            return;
        }
        if (Game.optionsMenuVisible)
            return;        
        // Bring in scripts
        Ironsights ironsights = GetComponent<Ironsights>();
        FPSRigidBodyWalker walker = GetComponent<FPSRigidBodyWalker>();
        PlayerWeapons playerWeapons = weaponObj.GetComponent<PlayerWeapons>();
        // The active weapon's behaviour comes from weaponOrder indexed by currentWeapon, so that
        // slot must hold an object with a WeaponBehavior.
        WeaponBehavior WeaponBehaviorScript = playerWeapons.weaponOrder[playerWeapons.currentWeapon].GetComponent<WeaponBehavior>();
        // If zoombtn is true then calculate the time held
        if (Input.GetKey(zoom) && WeaponBehaviorScript.canZoom)
        {
            // While climbing with the gun lowered, holding zoom is handled by the else branch like
            // a release, which can end the zoom.
            if (!walker.climbing || !walker.lowerGunForClimb)
            {
                if (!zoomStartState)
                {
                    // On the first step of a press, zoomEnd is the previous release time, so
                    // zoomEnd minus zoomStart is usually zero or negative and the toggle fires.
                    // For example, the first press at Time.time 3 gives 0 - 3 = -3, which is below
                    // 0.4.
                    zoomStart = Time.time;
                    zoomStartState = true;
                    zoomEndState = false;
                    // If it has been a millisecond since the button was held, zoom into ironsights
                    if (zoomEnd - zoomStart < zoomDelay * Time.timeScale)
                    {
                        if (!zoomed)
                            zoomed = true;
                        else
                            zoomed = false;
                    }
                }
            }
            else
            {
                // Release-style handling: the hold length is compared with zoomDelay scaled by the
                // time scale. In bullet time at 0.35 the 0.4 threshold becomes 0.14, and a press
                // at 5.0 released at 5.2 ends the zoom.
                if (!zoomEndState)
                {
                    zoomEnd = Time.time;
                    zoomEndState = true;
                    zoomStartState = false;
                    // If the time has been held for the correct delay, zoom out of ironsights
                    if (zoomEnd - zoomStart > zoomDelay * Time.timeScale)
                        zoomed = false;
                }
            }
        }
        else
        {
            // Runs once per release because zoomEndState latches. In both mode at normal speed, a
            // press at 5.0 released at 5.2 gives 0.2, which is not above 0.4, so the zoom stays
            // on.
            if (!zoomEndState)
            {
                zoomEnd = Time.time;
                zoomEndState = true;
                zoomStartState = false;
                // If the time has been held for the correct delay, zoom out of ironsights
                if (zoomEnd - zoomStart > zoomDelay * Time.timeScale)
                    zoomed = false;     
            }
        }
        // Check if the rifle is in ironsights mode or reloading
        if (zoomed)
            zoomBtnState = false;
        else
        {
            // Stamps the moment zoom ends only on the first unzoomed step after being zoomed.
            if (!zoomBtnState)
            {
                zoomStopTime = Time.time;
                zoomBtnState = true;
            }
        }
        // If the rifle is in ironsights mode, remove the crosshairs
        if (ironsights.reloading || zoomed)
        {
            // Melee weapons with a swing delay and the unarmed state keep their crosshair while
            // zoomed or reloading.
            if (WeaponBehaviorScript.meleeSwingDelay == 0 && !WeaponBehaviorScript.unarmed && crosshairVisibleState)
            {
                CrosshairGuiObjInstance.GetComponent<GUITexture>().enabled = false;
                crosshairVisibleState = false;
            }
        }
        else
        {
            // Check to see if they're reloading
            if (WeaponBehaviorScript.bulletsPerClip != WeaponBehaviorScript.bulletsToReload &&
            WeaponBehaviorScript.reloadLastStartTime + WeaponBehaviorScript.reloadLastTime < Time.time ||
            WeaponBehaviorScript.bulletsPerClip == WeaponBehaviorScript.bulletsToReload)
            {
                // If not in ironsights, show crosshairs
                if (!crosshairVisibleState && zoomStopTime + 0.2f < Time.time)
                {
                    // Reached when the clip needs nothing (bulletsPerClip equals bulletsToReload)
                    // or the last reload's start time plus its length has passed, and at least 0.2
                    // seconds after zoom ended.
                    CrosshairGuiObjInstance.GetComponent<GUITexture>().enabled = true;
                    crosshairVisibleState = true;
                }
            }
        }
        // Change reticle when aiming rifle and available for use
        if (WeaponBehaviorScript.showAimingCrosshair)
        {
            // Written every step, so crosshairEnabled turned off at runtime hides the reticle by
            // alpha alone; the GUITexture itself stays enabled.
            reticleColor.a = crosshairEnabled ? 0.25f : 0;
            CrosshairGuiObjInstance.GetComponent<GUITexture>().color = reticleColor;
        }
        else if (!WeaponBehaviorScript.showAimingCrosshair)
        {
            // Weapons that hide the aiming crosshair get alpha 0 here, but UpdateReticle(false)
            // later in the same step can still show a pickup reticle at pickupReticleColor.
            reticleColor.a = 0;
            CrosshairGuiObjInstance.GetComponent<GUITexture>().color = reticleColor;
        }
        // Only run if player isn't reloading
        if (!ironsights.reloading && !WeaponBehaviorScript.lastReload && !playerWeapons.switching)
        {
            // Pickup detection runs only when the walker cannot run or has no forward or back
            // input, and not while reloading or switching weapons.
            if (!walker.canRun || walker.inputY == 0f || (walker.inputY == 0 && walker.inputX != 0))
            {
                // Waits 0.4 seconds after sprinting stops before looking for pickups again.
                if (walker.sprintStopTime + 0.4f < Time.time)
                {
                    RaycastHit hit;
                    // The direction reduces to the camera's forward vector. Reach is
                    // pickupReachDist plus playerHeightMod, for example 2.2 + 0 = 2.2 units, and
                    // only layers in rayMask are tested.
                    if (Physics.Raycast(mainCamTransform.position, (mainCamTransform.position + mainCamTransform.forward * (5 + (walker.playerHeightMod * 0.25f)) - mainCamTransform.position).normalized, out hit, pickupReachDist + walker.playerHeightMod, rayMask))
                    {
                        // Only colliders tagged "Usable" get a pickup reticle; any other hit, or
                        // no hit, brings back the aiming reticle.
                        if (hit.collider.gameObject.tag == "Usable")
                        {
                            if (pickUpBtnState && Input.GetKey(use))
                            {
                                // Both messages go up the hierarchy with DontRequireReceiver, so
                                // an item may handle either one, both or neither without an error.
                                hit.collider.SendMessageUpwards("PickUpItem", SendMessageOptions.DontRequireReceiver);
                                hit.collider.SendMessageUpwards("ActivateObject", SendMessageOptions.DontRequireReceiver);
                                // Clearing the latch here also skips the reticle choice below for
                                // this step, and the flag stays false until the use key is
                                // released.
                                pickUpBtnState = false;
                                walker.cancelSprint = true;
                            }
                            if (pickUpBtnState)
                            {
                                if (hit.collider.gameObject.GetComponent<WeaponPickup>())
                                {
                                    // weaponNumber on the pickup indexes playerWeapons.weaponOrder
                                    // directly, so it must be a valid slot.
                                    WeaponBehavior weaponScriptHit = playerWeapons.weaponOrder[hit.collider.gameObject.GetComponent<WeaponPickup>().weaponNumber].GetComponent<WeaponBehavior>();
                                    WeaponPickup obj = hit.collider.gameObject.GetComponent<WeaponPickup>();
                                    // A full inventory matters only for weapons that add to the
                                    // weapon count. An unowned, non-duplicating weapon then shows
                                    // the swap reticle, or the pickup reticle when useSwapReticle
                                    // is off.
                                    if (playerWeapons.totalWeapons == playerWeapons.maxWeapons && weaponScriptHit.addsToTotalWeaps)
                                    {
                                        // Each branch that shows a pickup reticle uses the item's
                                        // own reticle texture when it has one and pickupReticle
                                        // otherwise.
                                        if (!weaponScriptHit.haveWeapon && !weaponScriptHit.dropWillDupe)
                                        {
                                            if (!useSwapReticle)
                                            {
                                                if (obj.weaponPickupReticle)
                                                    pickupTex = obj.weaponPickupReticle;
                                                else
                                                    pickupTex = pickupReticle;
                                            }
                                            else
                                                pickupTex = swapReticle;
                                        }
                                        else if (!obj.removeOnUse)
                                        {
                                            // An owned or duplicating weapon whose pickup stays in
                                            // the world after use shows the no-pickup reticle.
                                            pickupTex = noPickupReticle;
                                        }
                                        else
                                        {
                                            if (obj.weaponPickupReticle)
                                                pickupTex = obj.weaponPickupReticle;
                                            else
                                                pickupTex = pickupReticle;
                                        }
                                    }
                                    else if ((weaponScriptHit.haveWeapon || weaponScriptHit.dropWillDupe) && !obj.removeOnUse)
                                    {
                                        // Same rule with room in the inventory: a weapon that is
                                        // already owned or would duplicate, on a pickup that
                                        // stays, cannot be taken.
                                        pickupTex = noPickupReticle;
                                    }
                                    else
                                    {
                                        if (obj.weaponPickupReticle)
                                            pickupTex = obj.weaponPickupReticle;
                                        else
                                            pickupTex = pickupReticle;

                                    }
                                }
                                else if (hit.collider.gameObject.GetComponent<HealthPickup>())
                                {
                                    // Health and ammo pickups follow the same pattern: the item's
                                    // own reticle if it has one, otherwise the default.
                                    HealthPickup obj = hit.collider.gameObject.GetComponent<HealthPickup>();
                                    if (obj.healthPickupReticle)
                                        pickupTex = obj.healthPickupReticle;
                                    else
                                        pickupTex = pickupReticle;
                                }
                                else if (hit.collider.gameObject.GetComponent<AmmoPickup>())
                                {
                                    AmmoPickup obj = hit.collider.gameObject.GetComponent<AmmoPickup>();
                                    if (obj.ammoPickupReticle)
                                        pickupTex = obj.ammoPickupReticle;
                                    else
                                        pickupTex = pickupReticle;
                                }
                                else
                                {
                                    // Usable objects with none of the three pickup components
                                    // still show the default pickup reticle.
                                    pickupTex = pickupReticle;
                                }
                            }
                            // Set textures for when player can pick up a weapon, switch a weapon or when the player
                            // can't pick up another  weapon because they have reached their total max weaps
                            UpdateReticle(false);
                        }
                        else
                        {
                            // Each fallback path resets the crosshair only if a pickup texture is
                            // on it, keeping it unchanged on most steps.
                            if (crosshairTextureState)
                                UpdateReticle(true);
                        }
                    }
                    else
                    {
                        if (crosshairTextureState)
                            UpdateReticle(true);
                    }
                }
                else
                {
                    if (crosshairTextureState)
                        UpdateReticle(true);
                }
            }
            else
            {
                if (crosshairTextureState)
                    UpdateReticle(true);
            }
        }
        else
        {
            if (crosshairTextureState)
                UpdateReticle(true);
        }
        // Runs at the end of every active step, re-arming the use latch as soon as the key is up.
        if (Input.GetKey(use))
            pickUpBtnState = false;
        else
            pickUpBtnState = true;
    }

    // Update reticle textures
    void UpdateReticle(bool reticleType)
    {
        // False puts on the pickup texture and half-alpha tint; true restores the aiming reticle
        // with the current reticleColor, including a zero alpha when the crosshair is disabled.
        if (!reticleType)
        {
            CrosshairGuiObjInstance.GetComponent<GUITexture>().texture = pickupTex;
            CrosshairGuiObjInstance.GetComponent<GUITexture>().color = pickupReticleColor;
            crosshairTextureState = true;
        }
        else
        {
            CrosshairGuiObjInstance.GetComponent<GUITexture>().texture = aimingReticle;
            CrosshairGuiObjInstance.GetComponent<GUITexture>().color = reticleColor;
            crosshairTextureState = false;
        }               
    }

    // Heal player
    public void HealPlayer(float healAmt)
    {            
        // Healing stops below 1 hit point, so a player who has died cannot be healed.
        if (hitPoints < 1)
            return;
        HealthText healthText = healthGuiObjInstance.GetComponent<HealthText>();
        HealthText[] healthTextChild = healthGuiObjInstance.GetComponentsInChildren<HealthText>();
        // Healing is capped at the maximum: 90 hit points healed by 20 with a maximum of 100 gives
        // 100, not 110.
        if (hitPoints + healAmt > maximumHitPoints)
            hitPoints = maximumHitPoints;
        else
            hitPoints += healAmt;
        // Fractional hit points are kept internally but shown rounded, for example 37.6 displays
        // as 38.
        healthText.healthGui = Mathf.Round(hitPoints);
        healthTextChild[1].healthGui = Mathf.Round(hitPoints);
        // 25 or less turns the text red and 26 to 40 yellow, so 30 hit points show in yellow;
        // above 40 the HealthText's own textColor returns.
        if (hitPoints <= 25)
            healthText.guiText.material.color = Color.red;
        else if (hitPoints <= 40)
            healthText.guiText.material.color = Color.yellow;
        else
            healthText.guiText.material.color = healthText.textColor;
        // Saving here carries the healed value into the next Start.
        PlayerPrefs.SetInt("health", Mathf.RoundToInt(hitPoints));
    }

    // This script is called when the player is damaged
    public void ApplyDamage(float damage)
    {           
        // Damage arriving after hit points drop below 1 is ignored, so Die runs only once per
        // life.
        FPSRigidBodyWalker walker = GetComponent<FPSRigidBodyWalker>();
        if (hitPoints < 1)
            return;
        HealthText healthText = healthGuiObjInstance.GetComponent<HealthText>();
        HealthText[] healthTextChild = healthGuiObjInstance.GetComponentsInChildren<HealthText>();
        // Subtract the damage amount from the player's hitpoints
        hitPoints -= damage;
        // The reduced value is saved first; Die then overwrites it with maximumHitPoints, so a
        // restart after death begins at full health.
        PlayerPrefs.SetInt("health", Mathf.RoundToInt(hitPoints));
        healthText.healthGui = Mathf.Round(hitPoints);
        healthTextChild[1].healthGui = Mathf.Round(hitPoints);
        if (hitPoints <= 25)
            healthText.guiText.material.color = Color.red;
        else if (hitPoints <= 40)
            healthText.guiText.material.color = Color.yellow;
        else
            healthText.guiText.material.color = healthText.textColor;
        // Pain screen fade
      GameObject painFadeObjInst = Instantiate(painFadeObj) as GameObject;
      // A new pain fade object is created for each hit that gets past the check above.
      painFadeObjInst.GetComponent<PainFade>().FadeIn(PainColor, 0.75f);
        // Check if we're drowning, if not then play pain sounds
        if (!walker.holdingBreath)
        {
            // gotHitTimer spaces pain sounds 0.5 to 0.75 seconds apart, and the normal pain sounds
            // need both clips assigned.
            if (Time.time > gotHitTimer && painBig && painLittle)
            {
                // The big clip plays when health ends below 40 or one hit exceeds 30: 60 hit
                // points taking 35 damage falls to 25 and plays painBig.
                if (hitPoints < 40 || damage > 30)
                {
                    AudioSource.PlayClipAtPoint(painBig, mainCamTransform.position);
                    gotHitTimer = Time.time + Random.Range(0.5f, 0.75f);
                }
                else
                {
                    AudioSource.PlayClipAtPoint(painLittle, mainCamTransform.position);
                    gotHitTimer = Time.time + Random.Range(0.5f, 0.75f);
                }
            }
        }
        else
        {
            if (Time.time > gotHitTimer && painDrown)
            {
                AudioSource.PlayClipAtPoint(painDrown, mainCamTransform.position);
                gotHitTimer = Time.time + Random.Range(0.5f, 0.75f);
            }
        }
        // Camera recoil
        int ranx = Random.Range(100, -100);
        if (ranx < 50 && ranx > 0) ranx = 50;
        if (ranx > -50 && ranx < 0) ranx = -50;
        int rany = Random.Range(100, -100);
        if (rany < 50 && rany > 0) rany = 50;
        if (rany > - 50 && rany < 0) rany = -50;
        // The target rotation subtracts the random offsets in degrees from the camera's local
        // Euler angles on x and y.
        Quaternion curRot = Quaternion.Euler(mainCamTransform.localRotation.eulerAngles - new Vector3(ranx, rany, 0));
        float kickAmt;
        // Zoomed aim gets a third of the kick. With the default painScreenKickAmt of 0.016 the
        // divisor is 0.16, so 10 damage gives 62.5, or 20.8 when zoomed.
        if (zoomed)
            kickAmt = damage / (painScreenKickAmt * 10) / 3;
        else
            kickAmt = damage / (painScreenKickAmt * 10);
        // The kick is clamped to 0.15 of the way toward the target, and with the default setting
        // any damage above 0.024 reaches that limit.
        kickAmt = Mathf.Clamp(kickAmt, 0f, 0.15f);
        mainCamTransform.localRotation = Quaternion.Slerp(mainCamTransform.localRotation, curRot, kickAmt);
        // If the player's hitpoint's reach 0 then call the die function and play death sound
        if (hitPoints < 1)
            Die();
    }
    // Play death sounds and clean up
    private void Die()
    {
        // Turning off bulletTimeActive here is the only place this file clears it.
        FPSRigidBodyWalker walker = GetComponent<FPSRigidBodyWalker>();
        bulletTimeActive = false;
        if (!walker.drowning)
            AudioSource.PlayClipAtPoint(die, mainCamTransform.position);
        else
            AudioSource.PlayClipAtPoint(dieDrown, mainCamTransform.position);
        // Zeroing the walker's input and cancelling sprint stop player movement during the fade.
        walker.inputX = 0f;
        walker.inputY = 0f;
        walker.cancelSprint = true;
        // Run function to fade out and restart scene
        GameObject levelLoadFadeObjInst = Instantiate(levelLoadFadeObj) as GameObject;
        levelLoadFadeObjInst.GetComponent<LevelLoadFade>().FadeAndLoadLevel(Color.black, 2f, false);
        // Stores full health so the scene loaded after the fade starts with maximumHitPoints.
        PlayerPrefs.SetInt("health", Mathf.RoundToInt(maximumHitPoints));
    }
}
