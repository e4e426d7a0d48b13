/*
 * Aims a weapon mounted on a car and spawns rocket or cannon projectiles from it. Start links the
 * gun to the Car on its parent and the scene's Game, finds the optional turret parts, and loads
 * firing stats through setType. Update turns player input into isFiring and isPanning, and OnGUI
 * draws the crosshair. Each FixedUpdate works out aimPos from the mouse ray, from straight ahead,
 * or from a lead on the player for enemies. It then turns the gun, fires once the cShootLock
 * cooldown has run out, and moves the turret, shaft and gun-tip recoil. showFire spawns a single
 * shot on request, with no cooldown.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[Serializable]
public class Gun : MonoBehaviour
{
    /// <summary>
    /// The scene's Game object, found in Start; it supplies the mode, the player, the camera, the
    /// crosshair texture and the mouse-aim setting.
    /// </summary>
    private Game g;

    public string type = "rocket";

    public GameObject Rocket_cannon;

    public GameObject Rocket_motorwars;

    public GameObject fireBlast_cannon;

    public GameObject fireBlast_rocket;

    private bool mouseAimEnabled;

    /// <summary>
    /// Slerp factor for turning toward the aim. setType lowers it to 2 for cannons, and the rocket
    /// case does not raise it back.
    /// </summary>
    private float speedRot = 5f;

    private Car car;

    private float firePower;

    /// <summary>
    /// Cooldown measured in 1/60-second ticks: each shot sets cShootLock to this value, and
    /// FixedUpdate subtracts 60*deltaTime per step, so 12 means 0.2 s between shots.
    /// </summary>
    private float fireRate;

    private int aimPosLimitDownY = -10;

    private float cShootLock;

    private bool isPlayer;

    [HideInInspector]
    public Transform tf;

    /// <summary>
    /// Scales the enemy lead offset by range; at 100 units of range it gives 1 unit.
    /// </summary>
    private float enemyFireAheadCoef = 0.01f;

    private float xmove;

    private float ymove;

    /// <summary>
    /// While panning, holds the last mouse-axis delta, which is subtracted from mousePos on the
    /// next physics step.
    /// </summary>
    private Vector2 prevMouseLoc = new Vector2(0, 0);

    private GameObject turret;

    private GameObject shaft;

    private GameObject gunTip;

    private Transform firePoint;

    /// <summary>
    /// Resting local z of the gun tip, captured in Start; cannon recoil sets the tip to z 0, and
    /// FixedUpdate eases it back toward this value.
    /// </summary>
    private float gunTipZ;

    [HideInInspector]
    public bool isFiring;

    [HideInInspector]
    public bool isPanning;

    /// <summary>
    /// In normal mouse aim this is the cursor's screen position; while panning it is an accumulated
    /// offset that drives the gun's local rotation.
    /// </summary>
    [HideInInspector]
    public Vector3 mousePos = Vector3.zero;

    [HideInInspector]
    public Ray ray = new Ray();

    /// <summary>
    /// World point the gun turns toward and that projectiles fly at.
    /// </summary>
    [HideInInspector]
    public Vector3 aimPos = Vector3.zero;

    [HideInInspector]
    public float damageUpgrade;

    /// <summary>
    /// Each level cuts fireRate by 2 ticks, but only when applyRechargeUpgrade runs.
    /// </summary>
    [HideInInspector]
    public float rechargeUpgrade;

    public virtual void Start()
    {
        tf = transform;
        // The Turret is looked up as a sibling of the gun; without it, turret, shaft, gunTip and
        // firePoint stay null, and the turret and fire-point code is skipped.
        if (((Transform)tf.parent).transform.FindChild("Turret"))
        {
            turret = ((Transform)((Transform)tf.parent).transform.FindChild("Turret")).gameObject;
            shaft = ((Transform)turret.transform.FindChild("Shaft")).gameObject;
            gunTip = ((Transform)shaft.transform.FindChild("GunTip")).gameObject;
            firePoint = gunTip.transform.FindChild("FirePoint");
            gunTipZ = gunTip.transform.localPosition.z;
        }
        // The Car must be on the gun's direct parent; setType, the collider loop and every update
        // dereference it.
        car =
            (object)
            (Car)((Component)((Component)this).transform.parent).GetComponent(typeof (Car)) as Car;
        g = (Game) Object.FindObjectOfType(typeof (Game));
        // Without a Game, mouseAimEnabled stays false and FixedUpdate returns early.
        if ((Object)g != (Object)null) mouseAimEnabled = g.mouseAimEnabled;
        reset();
        // Loads firePower and fireRate for the type set in the inspector, which also applies any
        // recharge upgrade.
        setType(type);
        foreach (Collider item in ((Component)((Transform)((Component)car).transform))
            .GetComponentsInChildren(typeof (Collider)))
            ((Component)((Collider)item)).tag = "ignoreAim"; // do this so you never aim on yourself!
    }

    public virtual void setType(object newType)
    {
        // Coerce converts the argument to a string. An unknown name leaves firePower and fireRate
        // unchanged but still applies the recharge cut.
        type = (string) RuntimeServices.Coerce((object) newType, typeof (string));
        var typeName = type;
        switch (typeName)
        {
                case "rocket":
                firePower = car.gun_rocket_firePower;
                fireRate = car.gun_rocket_fireRate;
                break;
            case "cannon":
                firePower = car.gun_cannon_firePower;
                fireRate = car.gun_cannon_fireRate;
                speedRot = 2f;
                break;
        }
        // Runs right after the base fireRate is reloaded from the car, so the cut is taken once
        // per setType call.
        applyRechargeUpgrade();
    }

    public virtual void applyRechargeUpgrade()
    {
        // Example: fireRate 30 with rechargeUpgrade 3 gives 30 - 6 = 24, while 15 would reach 9
        // and is raised to 12. The cut comes off the current value, so two calls without setType
        // in between double it.
        fireRate -= Mathf.FloorToInt(rechargeUpgrade*2f);
        if (!(fireRate >= 12))
        {
            Debug.Log(RuntimeServices.op_Addition("WARNING: fireRate<12 !!!  ABORT! ...", fireRate));
            fireRate = 12;
        }
    }

    /// <summary>
    /// Marks the rocket owned by this car that is nearest the target, by setting its
    /// enemyTargetForShowOnly; if this car has no rocket in flight, nothing changes.
    /// </summary>
    public virtual void queueTarget(Car target)
    {
        if (!(bool) target)
        {
            Debug.Log(RuntimeServices.op_Addition("WARNING: no target:", target));
        }
        else
        {
            Rocket closestRocket = null;
            float minDistance = 999999f;
            float distance;
            foreach (Rocket r in Object.FindObjectsOfType(typeof (Rocket)))
                if ((Object) ((Rocket) r).car == (Object) car)
                {
                    distance = Vector3.Distance(((Component) r).transform.position, target.tf.position);
                    // The strict less-than keeps the first rocket found when two are equally near.
                    if (!(distance >= minDistance))
                    {
                        closestRocket = r;
                        minDistance = distance;
                    }
                }
            if ((bool) (Object) closestRocket) closestRocket.enemyTargetForShowOnly = target;
        }
    }

    public virtual void assignGunDamageUpgrade(int upgradeLevel)
    {
        damageUpgrade = upgradeLevel;
    }

    /// <summary>
    /// Takes effect at the next setType or applyRechargeUpgrade call, not at once.
    /// </summary>
    public virtual void assignGunRechargeUpgrade(int upgradeLevel)
    {
        rechargeUpgrade = upgradeLevel;
    }

    /// <summary>
    /// Frees and shows the cursor; OnGUI hides it again the next time it draws the crosshair.
    /// </summary>
    public virtual void reset()
    {
        isFiring = false;
        isPanning = false;
        Screen.lockCursor = false;
        Screen.showCursor = true;
    }

    public virtual void Update()
    {
        // Only the player's car reads input; enemy firing state is set in FixedUpdate.
        if (!car.isPlayer) return;
        if (!(bool) g.cam) return;
        if (Game.optionsMenuVisible) return;
        if (mouseAimEnabled)
        {
            // A hotControl of 0 means no GUI control took the click, so pressing a menu button
            // does not start firing.
            if (Input.GetMouseButtonDown(0) && GUIUtility.hotControl == 0)
                isFiring = true;
            else if (Input.GetMouseButtonUp(0))
                isFiring = false;
            if (Input.GetMouseButtonDown(1))
            {
                isPanning = true;
                Screen.lockCursor = true;
                // Both start at screen centre, so the first pan step in FixedUpdate makes mousePos
                // zero, which is an identity target rotation.
                prevMouseLoc = new Vector2(Screen.width/2, Screen.height/2);
                mousePos = (Vector3) prevMouseLoc;
            }
            else if (Input.GetMouseButtonUp(1))
            {
                isPanning = false;
                Screen.lockCursor = false;
            }
        }
        else if (Input.GetKeyDown("z"))
            isFiring = true;
        else if (Input.GetKeyUp("z")) isFiring = false;
    }

    public virtual void OnGUI()
    {
        var cursorShown = true;
        // The crosshair is drawn only for the player's car during play, and only when the Game has
        // a crosshair texture.
        if (!car.isPlayer || !(bool) g.targetAim || Game.showMenu || g.mode == "finish") return;
        var rect = new Rect();
        if (isPanning)
            rect = new Rect(Screen.width/2 - g.targetAim.width/2,
                            Screen.height/2 - g.targetAim.height/2,
                            g.targetAim.width,
                            g.targetAim.height);
        else
            rect =
                new Rect(Input.mousePosition.x - g.targetAim.width/2,
                         Screen.height - Input.mousePosition.y - g.targetAim.height/2,
                         g.targetAim.width, g.targetAim.height);
        GUI.Label(rect, g.targetAim);
        // The log appears only on the frame the cursor is actually hidden.
        if (Screen.showCursor == cursorShown)
        {
            Debug.Log("HIDE CURSOR");
            Screen.showCursor = false;
        }
    }

    public virtual void FixedUpdate()
    {
        if (((Object) car == (Object) null) || ((Object) g == (Object) null)) return;
        // Aiming and firing run only in race, battle or flagCaptured, or during the car's
        // countdown free-roam.
        if (g.mode != "race" &&
            g.mode != "battle" &&
            g.mode != "flagCaptured" && !car.countdownFreeroamActive)
            return;
        if (Game.optionsMenuVisible) return;
        // Default ray along the gun's forward axis; unless replaced below, it serves keyboard aim,
        // idle enemy aim, the fallback spawn offset and blast placement.
        ray = new Ray(tf.position, tf.forward);
        RaycastHit aim;
        // Keyboard and enemy aim keep mask 0, which matches no layer, so the hit-point correction
        // at firing time only happens with mouse aim.
        var layerMask = 0;
        var q = new Quaternion();
        if (car.isPlayer)
        {
            if (mouseAimEnabled)
            {
                layerMask = 4;
                // ~4 clears bit 2, which leaves out Unity's Ignore Raycast layer and keeps every
                // other layer.
                layerMask = ~layerMask;

                if (isPanning)
                {
                    // mousePos becomes a running sum of negated mouse deltas, one step behind; for
                    // example, moving 2 units left makes mousePos.x 2, giving a yaw of -0.09 rad.
                    mousePos -= (Vector3) prevMouseLoc;
                    prevMouseLoc = new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
                    var mouseSensitivity = 0.045f;
                    q =
                        Quaternion.EulerAngles(mousePos.y*mouseSensitivity,
                                               -mousePos.x*mouseSensitivity,
                                               0);
                    ((Component) this).transform.localRotation =
                        Quaternion.Slerp(((Component) this).transform.localRotation, q,
                                         speedRot*3*Time.deltaTime);
                    // While panning, the aim follows the camera's screen centre rather than the
                    // cursor; q points there for spawning shots, but the gun's rotation comes only
                    // from the slerp above.
                    ray =
                        Camera.main.ScreenPointToRay((Vector3)
                                                     new Vector2(Screen.width*0.5f, Screen.height*0.5f));
                    aimPos = ray.GetPoint(10000);
                    aimPos = ray.GetPoint(10000);
                    q =
                        Quaternion.LookRotation(aimPos -
                                                ((Component) this).transform.position);
                }
                else
                {
                    mousePos = Input.mousePosition;
                    ray = Camera.main.ScreenPointToRay(mousePos);
                    aimPos = ray.GetPoint(10000);
                    if (car.type == "car")
                        aimPos = ray.GetPoint(10000);
                }
            }
            else
            {
                // Without mouse aim, the gun aims 10000 units along its own forward axis.
                aimPos = ray.GetPoint(10000);
            }
        }

            //THIS IS ENEMY
        else
        {
            // Enemy aim runs only when multiplayerMode is empty; otherwise enemies keep their
            // previous isFiring and aimPos.
            if (string.IsNullOrEmpty(Game.multiplayerMode)) //singleplayer mode
            {
                if (car.enemyIsFinished) return;
                // The path-node gap between this enemy and the player, whichever of them is ahead.
                var pathDiff = Mathf.Abs(car.pCurPathNum - g.player.pCurPathNum);
                var distPlayer = Vector3.Distance(tf.position, g.player.tf.position);

                var lastPathToFire = 10;
                var firstPathToFire = 1;
                // Fires only when the gap is 2 to 9 nodes; at 0, 1, or 10 and above it stops and
                // looks ahead instead.
                if (pathDiff > firstPathToFire && pathDiff < lastPathToFire)
                {
                    isFiring = true;
                    var playerVel = g.player.rb.velocity;
                    // Cars lead by half a second of player velocity, plus forward and upward
                    // offsets that grow with range: at 100 units that is 1 unit ahead and 3 up.
                    if (car.type == "car")
                        aimPos = g.player.tf.position + playerVel*0.5f
                                 + g.player.tf.forward*distPlayer*enemyFireAheadCoef
                                 + new Vector3(0, 3, 0)*distPlayer*enemyFireAheadCoef;
                    else
                    {
                        // Other vehicle types square the range term, so 100 units gives 1 unit
                        // ahead and 200 gives 4; the height is then fixed one unit above the
                        // player.
                        aimPos = g.player.tf.position + playerVel*0.5f
                                 + g.player.tf.forward*distPlayer*enemyFireAheadCoef
                                 *distPlayer*enemyFireAheadCoef;
                        aimPos.y = g.player.tf.position.y + 1;
                    }
                }
                else
                {
                    isFiring = false;
                    aimPos = ray.GetPoint(100);
                }
            }
        }

        // Panning has already set the local rotation, so this smooth turn covers every other
        // aiming mode.
        if (!isPanning)
        {
            q = Quaternion.LookRotation(aimPos - ((Component) this).transform.position);
            // Jets keep the parent's pitch, and every type keeps the parent's roll, so only yaw
            // (and pitch for non-jets) follows the aim.
            if (car.type == "jet")
            {
                var newX = ((Component) this).transform.parent.rotation.eulerAngles.x;
                var anglesX = q.eulerAngles;
                anglesX.x = newX;
                q.eulerAngles = anglesX;
            }
            var newZ = ((Component) this).transform.parent.rotation.eulerAngles.z;
            var anglesZ = q.eulerAngles;
            anglesZ.z = newZ;
            q.eulerAngles = anglesZ;
            ((Component) this).transform.rotation =
                Quaternion.Slerp(((Component) this).transform.rotation, q,
                                 speedRot*Time.deltaTime);
        }

// SHOOTING

        if (!(cShootLock <= 0)) cShootLock -= 60f*Time.deltaTime;
        // cShootLock drops by 60*deltaTime each step, and a shot is allowed once it is at or below
        // zero.
        if (isFiring && !(cShootLock > 0))
        {
            // Returning here also skips the turret update for this step.
            if ((Object) car.rb == (Object) null)
            {
                Debug.Log(RuntimeServices.op_Addition("WARNING: Gun parent is destroyed:", car));
                return;
            }
            Rigidbody rocketBody = null;
            var firePos = new Vector3();

            // When the ray hits something not tagged ignoreAim (Start gave that tag to this car's
            // colliders), aimPos snaps to the hit and the gun turns there at once, so the shot
            // leaves aligned.
            if (!isPanning && Physics.Raycast(ray, out aim, float.PositiveInfinity, layerMask) &&
                ((Component) aim.collider).tag != "ignoreAim")
            {
                aimPos = aim.point;
                q = Quaternion.LookRotation(aimPos - ((Component) this).transform.position);
                if (car.type == "jet")
                {
                    var newX = ((Component) this).transform.parent.rotation.eulerAngles.x;
                    var anglesX = q.eulerAngles;
                    anglesX.x = newX;
                    q.eulerAngles = anglesX;
                }
                var newZ = ((Component) this).transform.parent.rotation.eulerAngles.z;
                var anglesZ = q.eulerAngles;
                anglesZ.z = newZ;
                q.eulerAngles = anglesZ;
                ((Component) this).transform.rotation = q;
            }

            // Without a fire point, the spawn moves along the ray by 0.1 per unit of car speed,
            // plus 0.5 up; at 20 m/s that is 2 units ahead.
            if ((bool) (Object) firePoint)
                firePos = firePoint.position;
            else
                firePos = ((Component) this).transform.position + ray.direction*car.rb.velocity.magnitude*0.1f
                          + new Vector3(0, 0.5f, 0);

            var myFirePrefab = "Fire_Rocket";
            var myGun = "Rocket_motorwars";
            var gravity_bool = false;
            // Cannon shots use the cannon prefabs and gravity, and kick the gun tip back to local
            // z 0 as recoil.
            if (type == "cannon")
            {
                myFirePrefab = "Fire_Cannon";
                myGun = "Rocket_cannon";
                gravity_bool = true;
                if ((bool) (Object) turret)
                {
                    var tipPos = gunTip.transform.localPosition;
                    tipPos.z = 0;
                    gunTip.transform.localPosition = tipPos;
                }
            }
            var newFire = (GameObject) null;
            var gunName = myGun;
            if (gunName == "Rocket_motorwars")
            {
                rocketBody = (Rigidbody)
                    ((GameObject) Object.Instantiate(Rocket_motorwars, firePos, q)).
                            GetComponent(typeof (Rigidbody));
            }
            else if (gunName == "Rocket_cannon")
            {
                rocketBody = (Rigidbody)
                    ((GameObject) Object.Instantiate(Rocket_cannon, firePos, q)).
                            GetComponent(typeof (Rigidbody));
            }
            var fireName = myFirePrefab;
            if (fireName == "Fire_Rocket")
            {
                // Muzzle blast 4 units ahead of the gun, parented to it below so it moves with the
                // gun.
                newFire = (GameObject) Object.Instantiate(fireBlast_rocket, ((Component) this).transform.position + ray.direction*4,
                                                          q );
            }
            else if (fireName == "Fire_Cannon")
            {
                newFire = (GameObject) Object.Instantiate(fireBlast_cannon, ((Component) this).transform.position + ray.direction*4,
                                                          q );
            }
            newFire.transform.parent = ((Component) this).transform;
            // The speed is always firePower, whatever the distance; the direction runs from the
            // spawned projectile to aimPos, not from the gun.
            rocketBody.velocity = (aimPos - ((Component) rocketBody).transform.position).normalized*firePower;
            rocketBody.useGravity = gravity_bool;
            // The Rocket's coroutine runs on this Gun, so it stops if this object is deactivated
            // or destroyed.
            StartCoroutine(((Rocket) ((Component) rocketBody).GetComponent(typeof (Rocket))).fire(car));
            cShootLock = fireRate;
            // In multiplayer, the player's shot is announced by a showFire message to the player
            // object, carrying a list that holds the player, and it counts as activity.
            if (!string.IsNullOrEmpty(Game.multiplayerMode) &&
                car.isPlayer)
            {
                var data = new System.Collections.ArrayList();
                data.Add(g.player);
                ((Component) g.player).SendMessage("showFire", data);
                g.player.timeOfLastActivity = Time.time;
            }
        }

	    if ((bool)(Object)turret)
	    {
            var lookRotation = new Quaternion();
	        // The turret starts from the gun's world rotation; zeroing the x and z quaternion
	        // components of its local rotation leaves only a turn about its local y axis.
	        turret.transform.rotation = tf.rotation;
            var turretRot = turret.transform.localRotation;
            turretRot.x = 0;
            turret.transform.localRotation = turretRot;

            turretRot = turret.transform.localRotation;
            turretRot.z = 0;
            turret.transform.localRotation = turretRot;

	        // An aim point below the gun's height is raised to that height, which also changes the
	        // aimPos field itself.
	        if (!(aimPos.y >= tf.position.y))
                aimPos.y = tf.position.y;
	        lookRotation = Quaternion.LookRotation(aimPos - shaft.transform.position);
            shaft.transform.rotation = Quaternion.Slerp(shaft.transform.rotation, lookRotation,
	                             speedRot*Time.deltaTime);
	        if (!(shaft.transform.localRotation.x <= 4))
	        {
	            var shaftRot = shaft.transform.localRotation;
	            shaftRot.x = 4;
	            shaft.transform.localRotation = shaftRot;
	        }
            // The gun object is moved onto the fire point each step, so its rays and spawns start
            // at the barrel end; this requires a FirePoint under GunTip whenever a turret exists.
            tf.position = ((Component) firePoint).transform.position;
	        // Recoil return closes 10% of the remaining gap each step; from 0 toward a rest z of
	        // 1, that gives 0.1, 0.19, 0.271.
	        if (!(gunTip.transform.localPosition.z >= gunTipZ))
	        {
	            var tipPos = gunTip.transform.localPosition;
	            tipPos.z = gunTip.transform.localPosition.z +
	                       (gunTipZ - gunTip.transform.localPosition.z)*0.1f;
	            gunTip.transform.localPosition = tipPos;
	        }
	    }
    }

    //call this from network or other place - no regular call only manually(network)!
    public virtual void showFire(Car target, object newType)
    {
        // tf is only set in Start, so before Start runs this call does nothing.
        if (!(bool) tf) return;
        // A truthy newType switches the weapon and reloads its stats; otherwise the current type
        // is kept.
        if (RuntimeServices.ToBool(newType)) setType(newType);
        ray = new Ray(tf.position, tf.forward);
        // Aims at the target's position, or 10000 units along the gun when there is no target; no
        // raycast correction is done here.
        if ((bool) (Object) target)
            aimPos = ((Component) target).transform.position;
        else
            aimPos = ray.GetPoint(10000);
        var q = Quaternion.LookRotation(aimPos - ((Component) this).transform.position);
        Rigidbody rocketBody = null;
        var firePos = new Vector3();

        if ((Object) firePoint)
            firePos = firePoint.position;
        else
            firePos = ((Component) this).transform.position + ray.direction*car.rb.velocity.magnitude*0.1f
                      + new Vector3(0, 0.5f, 0);

        var myFirePrefab = "Fire_Rocket";
        var myGun = "Rocket_motorwars";
        var gravity_bool = false;
        // Here the cannon path also needs a turret; a cannon-type gun without one fires a rocket
        // without gravity.
        if ((bool) (Object) turret && type == "cannon")
        {
            myFirePrefab = "Fire_Cannon";
            myGun = "Rocket_cannon";
            gravity_bool = true;
        }
        var gunName = myGun;
        if (gunName == "Rocket_motorwars")
        {
            rocketBody = (Rigidbody)
                ((GameObject) Object.Instantiate(Rocket_motorwars, firePos, q)).
                        GetComponent(typeof (Rigidbody));
        }
        else if (gunName == "Rocket_cannon")
        {
            rocketBody = (Rigidbody)
                ((GameObject) Object.Instantiate(Rocket_cannon, firePos, q)).
                        GetComponent(typeof (Rigidbody));
        }
        var fireName = myFirePrefab;
        GameObject newFire = null;
        if (fireName.Equals("Fire_Rocket"))
        {
            newFire = (GameObject)Instantiate(fireBlast_rocket, transform.position + ray.direction * 4, q);
        }
        else if (fireName.Equals("Fire_Cannon"))
        {
            newFire = (GameObject)Instantiate(fireBlast_cannon, transform.position + ray.direction * 4, q);
        }
        newFire.transform.parent = transform;
        rocketBody.velocity = (aimPos - rocketBody.transform.position).normalized*firePower;
        rocketBody.useGravity = gravity_bool;
        // Unlike FixedUpdate, this calls fireShow directly and leaves cShootLock alone, so these
        // shots neither wait for the cooldown nor reset it.
        rocketBody.gameObject.GetComponent<Rocket>().fireShow(car, target);
        if ((bool) (Object) turret)
        {
            // Same recoil kick as in FixedUpdate; it eases back on later physics steps.
            var tipPos = gunTip.transform.localPosition;
            tipPos.z = 0;
            gunTip.transform.localPosition = tipPos;
        }
    }

    public new virtual void Main()
    {
    }
}
