/*
 * Runs one vehicle as a Unity component. The vehicle is a car, tank, jet or boat, chosen by the
 * type string. Awake and Start find the scene's Game and camera and the vehicle's child objects,
 * then build the wheel colliders, gear tables and skid marks. Each frame, Update turns keyboard
 * input or a simple path-following AI into throttle, steer and turbo, and FixedUpdate turns those
 * values into forces through CalculateEnginePower, ApplyThrottle and ApplySteering, adds water
 * buoyancy, and swaps non-player vehicles that are far away or behind the camera to a proxy mesh.
 * Damage goes through addHealth to explode, which hides the vehicle and sets a frame counter that
 * Update counts down before calling revive and gotoCheckpoint. Race progress comes from comparing
 * the position with Game.paths points and from the FinishBox trigger. Awake must run first,
 * because Main sizes the wheels array that Start fills.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class Car : MonoBehaviour
{
    /// <summary>
    /// Despite the name, this is the running wheel index used by UpdateWheelGraphics. That method
    /// resets it to -1 and adds one per wheel, and the value also indexes skidmarkTime.
    /// </summary>
    public float wheelCount = 0;
    /// <summary>
    /// assignUpgrades tests and sets this flag, so a second call only prints a warning and changes
    /// nothing.
    /// </summary>
    private bool uAssigned = false;  // Player assigned upgrades (called once per race if player's car)
    /// <summary>
    /// The scene-wide Game found in Awake. Most methods read mode, player, water and lap counts
    /// from it, and Update and FixedUpdate return early while it is null.
    /// </summary>
    private Game g;

    [HideInInspector]
    public bool isAdmin = false;

    public bool isPlayer = false;
    public bool isEnemy = false;
    public bool isPickUp = false;
    public string type = "car";

    public string carName = "";     // For NetCar-->Track server: IMPORTANT: MUST CORRESPOND TO TRACK SERVER'S carName
    public int carTypeNum = 1;      // Deprecated (for NetCar):  Identifies which prefab car to instantiate.
    public bool hasFloatTires = false;  // For any net cars (mostly applies to how mine float)
    public int xpEarnedForDeath = 50;
    public bool jumpEnabled = true;
    public bool turboEnabled = true;
    /// <summary>
    /// Change this only through assignTopSpeed, so that the gear tables are rebuilt. Speed upgrades
    /// add 6 per level.
    /// </summary>
    public float topSpeed = 120;
    public float throttleCoef = 2.0f;
    public float turboJuiceBurnRate = 30;
    public float turboJuiceRechargeRate = 5;
    public float turboThrottleCoef = 1.5f;
    public float armorCoef = 1.0f;
    public float healthRegenRate = 1f;
    public float waterDmg = 30.0f;
    public float pJumpForce = 30.0f;
    public float gun_rocket_firePower = 200.0f;
    public int gun_rocket_fireRate = 32;
    public float gun_cannon_firePower = 250.0f;
    public float gun_cannon_fireRate = 70;
    public WheelCollider wheelCollider = null;
    public float skidmarkWidth = 1.0f;
    public float handlingCoef = 1.0f;
    /// <summary>
    /// EvaluateSpeedToTurn blends from maximumTurn at rest down to minimumTurn at half of topSpeed.
    /// maximumTurn is also the yaw, in degrees, drawn on the front wheel graphics at full steer.
    /// </summary>
    public int maximumTurn = 15;
    public int minimumTurn = 10;
    private float turnSpeed = 0;
    public MeshRenderer[] colorRenderers;  // Any MeshRenderer that contain a material starting with "ColorMe"
    private bool dbMode = false;

    // SINGLI STUFF:
    private float enemySpeedCoef = 0.35f;
    /// <summary>
    /// AI tuning values. enemySpeedCoef is the base AI throttleCoef, which setID raises up to 2.
    /// enemySteerCoef scales the angle to the next path point into steer, and enemySlowTurnsCoef
    /// cuts throttle in sharp turns.
    /// </summary>
    private float enemySteerCoef = 4.0f;
    private float enemySlowTurnsCoef = 1.2f;
    [HideInInspector]
    public bool enemyIsFinished = false;
    /// <summary>
    /// Scale of the torque ApplySteering applies to roll the body back upright. It is multiplied by
    /// mass and by a factor that depends on wheelsOnGround.
    /// </summary>
    private float pUprightSpringCoef = 8f;  // pUpright torque applied
    public int surfaceIndex = 0;    //NOTE: NOT CURRENTLY USED!!  What physical material that the car currently utilizes.
    // (Allows for skidSmoke stuff on track edges, and other friction modifications).
    public int pCurLap = 1;         //NOTE: For NetGameServer, use currentPathData[0]
    public int pCurPathNum = 0;     //NOTE: For NetGameServer, use currentPathData[1]
    public int pcPathsMetCurLap = 0; //NOTE: For NetGameServer, use currentPathData[2]
    [HideInInspector]
    public int pGoalPathNum = 5;    //NOTE: For NetGameServer, use currentPathData[3]
    private bool pFinished;
    public float topMph = 0;
    public GameObject turboMeter;  // Object that represents the turbojuice meter
    [HideInInspector]
    public int turboMeterZ = 7;
    /// <summary>
    /// Turbo fuel, from 0 to 100. It burns at turboJuiceBurnRate per second while turbo is active,
    /// recharges at turboJuiceRechargeRate per second otherwise, and revive refills it.
    /// </summary>
    private float turboJuice = 100;
    public bool muTurboActive = false;  // Multiplayer turboActive
    private GameObject healthBar;
    private Transform healthBarGreenTF;
    public float health = 100;
    /// <summary>
    /// Frames left to show the health bar. On damage, addHealth sets it to 100 for other vehicles
    /// or 40 for the player; LateUpdate counts it down and hides the bar at zero.
    /// </summary>
    private int cShowHealth = 0;
    /// <summary>
    /// Respawn countdown in frames, set by explode. While the vehicle is inactive, Update takes
    /// about one off per frame, then revives the vehicle and moves it to a checkpoint.
    /// </summary>
    private int cGotoCheckpoint = 0;
    [HideInInspector]
    public int cHideMe = 0;     // Small cooldown to fade away car once out of sight
    [HideInInspector]
    public bool isActive = true;
    /// <summary>
    /// Counts consecutive frames in which the camera is underwater and the vehicle is more than 5
    /// units below waterY. The splash plays when it reaches 1.
    /// </summary>
    private int isUnderWater = 0;   // Byte
    [HideInInspector]
    public int isOnWater = 0;       // Byte
    private int cResetToTrackLock = 0;  // Prevents reset from spinning the car around
    private int maxDistToTrack = Game.maxDistToTrack;

    // Audio
    public AudioClip snd_Splash;
    public AudioClip snd_Explode;
    public AudioClip snd_Jump;
    public AudioClip snd_Boost;
    public AudioClip snd_ThrustPowerdown;
    public AudioClip snd_Ignition;
    private AudioSource snd;
    private AudioSource sndBoost;

    // Tire / Blast effects
    public Rigidbody BlastTire;
    public GameObject[] blastObjs = null;

    // Wheel objects that turn into blast tires
    private System.Object[] Wheels = new System.Object[0];

    // FX
    public GameObject fx_splash = null;
    public GameObject fx_explode = null;
    public GameObject fx_spark = null;
    public GameObject WheelFL = null;
    public GameObject WheelFR = null;
    public GameObject WheelBL = null;
    public GameObject WheelBR = null;
    public Light TailLightL = null;
    public Light TailLightR = null;
    public Light[] TurboDustLights;
    /// <summary>
    /// Physics steps before another jump is allowed. jump sets it to 50 and FixedUpdate subtracts
    /// one per step.
    /// </summary>
    private int cJumpLock = 0;

    [HideInInspector]
    public Rigidbody rb;
    [HideInInspector]
    public Vector3 relativeVelocity = Vector3.zero;
    [HideInInspector]
    public Transform tf;
    [HideInInspector]
    public Gun gun;
    [HideInInspector]
    public Gun[] guns;

    public GameObject TurboDust;
    public float wheelRadius = 0.4f;
    public float suspensionRange = 0.1f;
    public float suspensionDamper = 50.0f;
    public float suspensionSpringFront = 18500.0f;
    public float suspensionSpringRear = 9000.0f;
    [HideInInspector]
    public float wheelGraphicPosLerpCoef = 0.1f;

    // Wheel friction curves
    public int extremumSlip = 1;
    public int extremumValue = 50;
    public int asymptoteSlip = 2;
    public int asymptoteValue = 25;
    public float stiffness = 0.5f;
    /// <summary>
    /// Angular speed limit. FixedUpdate halves angular velocity whenever its magnitude exceeds this
    /// value, and Start also gives cars a Rigidbody cap of four times it. Tanks and car type 4
    /// lower it.
    /// </summary>
    private float maxAngVel = 2;
    public int maxAng = 45;
    private float handBrakeAngSlipCoef = 1.3f;
    public float handBrakeForwardThrottleCoef = 0.6f;
    public Vector3 dragMultiplier = new Vector3(2, 5, 1);

    public float throttle = 0;
    public float steer = 0;

    public bool handbrake = false;
    public bool pressingTurbo = false;
    public bool turboActive = false;

    public Transform centerOfMass;
    public Transform[] frontWheels;
    public Transform[] rearWheels;

    /// <summary>
    /// Main sizes this from frontWheels plus rearWheels. SetupWheelColliders fills it front wheels
    /// first, and boats replace it with an empty array. Tanks write indices 0 to 3 directly, so a
    /// tank needs at least four front and rear entries in total.
    /// </summary>
    private Wheel[] wheels;
    /// <summary>
    /// Grounded wheel count, refreshed each physics step for cars. Boats report 4 while on water
    /// and 0 otherwise. ApplyThrottle and ApplySteering scale force and torque by this count.
    /// </summary>
    [HideInInspector]
    public int wheelsOnGround = 0;
    /// <summary>
    /// Sideways friction curve built by SetupWheelFrictionCurve and given to every wheel. Because
    /// the curve is a struct, CheckHandbrake must reassign it to each collider after changing its
    /// stiffness.
    /// </summary>
    private WheelFrictionCurve wfc;

    // Gears
    public int numberOfGears = 5;
    public float resetTime = 5;
    private float resetTimer = 0;

    /// <summary>
    /// Filled by SetupGears: gearSpeeds holds cumulative speed thresholds, and engineForceValues
    /// holds the power limit for each gear.
    /// </summary>
    private float[] engineForceValues;
    private float[] gearSpeeds;

    /// <summary>
    /// CalculateEnginePower clamps power between the previous gear's limit and this gear's limit.
    /// At gear 0 the range is 0 to engineForceValues[0].
    /// </summary>
    private int currentGear = 0;
    private float currentEnginePower = 0;

    // Handbrake
    public float handbrakeXDragFactor = 0.5f;
    /// <summary>
    /// Start overwrites this with dragMultiplier.x. StopHandbraking restores dragMultiplier.x to
    /// this value after the handbrake is released.
    /// </summary>
    public float initialDragMultiplierX = 10;
    private float handbrakeTime = 0f;
    private float handbrakeTimer = 1f;

    // Skidmarks
    public Meshtrail skidmarks_Snow = null;
    public Meshtrail skidmarks_Dirt = null;
    public Meshtrail skidmarks_Street = null;
    private Meshtrail skidmarks;
    private ParticleEmitter skidSmoke;
    /// <summary>
    /// Seconds each wheel slot has gathered since its last skid update. SetUpSkidmarks creates four
    /// slots indexed by wheel position, so skid tracking expects at most four wheels.
    /// </summary>
    public float[] skidmarkTime = null;
    public int skidThresh = 20;
    public int skidmarksThresh = 15;
    [HideInInspector]
    public SoundController sound;

    // Freeze mode stuff
    [HideInInspector]
    public bool canSteer = false;
    /// <summary>
    /// Set on every physics step by the type switch. Cars need a grounded wheel, or float tires on
    /// water; boats need water or turbo; jets can always drive.
    /// </summary>
    private bool canDrive = false;
    private bool isFloating = false;
    /// <summary>
    /// Non-zero freezes the vehicle: input is zeroed, turbo is refused, addHealth is ignored and
    /// the handbrake is held. startFreezeMode and finishLine set it to 999999, and stopFreezeMode
    /// clears it.
    /// </summary>
    [HideInInspector]
    public int cFreezeMode = 0;
    private float wallFrictCoef = 0.98f;
    /// <summary>
    /// Consecutive frames with throttle applied but speed under 3. More than 30 such frames resets
    /// the vehicle to the track.
    /// </summary>
    private int cStuckframes = 0;
    /// <summary>
    /// Copy of the spawn pose made by dupTrans. resetToTrack uses it in arena or debug mode, or
    /// when there is no path.
    /// </summary>
    [HideInInspector]
    public Transform startTrans;

    // Wake & spray
    public WakeSeg wakeSeg;
    private GameObject wakeSprayL;
    private GameObject wakeSprayR;
    private GameObject wakeSprayLB;  //For Hydra only: extra bubbles
    private GameObject wakeSprayRB;
    /// <summary>
    /// Water surface height taken from Game.water. Start raises it by 0.4 for boats and by 5 for
    /// float tires, and every float, splash and buoyancy check compares against it.
    /// </summary>
    private float waterY;
    /// <summary>
    /// Where the last wake segment was dropped. UpdateBoatGraphics waits until the vehicle is 4 to
    /// 6 units away from it before dropping the next one.
    /// </summary>
    private Vector3 prevWakeSegPos = Vector3.zero;

    public int rocketDmg = 0;
    [HideInInspector]
    public string teamName = String.Empty;
    [HideInInspector]
    public string enemyTeamName = String.Empty;
    [HideInInspector]
    public Flag flagAttached = null;
    [HideInInspector]
    public bool killedHoldingFlag = false;
    public string nameID = "Guest";
    public string nickname = "Unnamed";     // Specifically for Arena mode (toll_haven, new_haven, urban, and wasteland).
    public bool isNetEnemy = false;
    public int enemyID = 0;
    public int curXPLevel = 1;      // Deprecated
    [HideInInspector]
    public bool isInFront = false;  // Used by Gun
    [HideInInspector]
    public float distToCam = 0;     // Used by Gun
    /// <summary>
    /// True while a non-player vehicle shows its proxy mesh because it is far away or behind the
    /// camera. Wheel and spray graphics and skid marks are skipped while it is set.
    /// </summary>
    [HideInInspector]
    public bool optimized = false;
    [HideInInspector]
    public Vector2 screenPos;
    private Transform proxyVis;
    private Transform carVis;
    [HideInInspector]
    public CarCam carCam;
    private GameObject prevRespawnObj = null;
    private float prevSuicideTime = 0;
    private float cCommitingSuicide = 0;
    // Arena mode
    [HideInInspector]
    public float timeOfLastActivity = 0;  // Player only:  Used with inactivityBooting
    [HideInInspector]
    public int xpEarned = 0;
    [HideInInspector]
    public int flagsWon = 0;
    [HideInInspector]
    public int killsWon = 0;
    [HideInInspector]
    public bool addedMyHonorPoints = false;
    [HideInInspector]
    public int curXP = 0;
    [HideInInspector]
    public int curLevel = 1;
    [HideInInspector]
    public bool isInCar = false;  // Used for TDM to know when respawning if we should spawn inside the car.
    [HideInInspector]
    public float secsSinceKilled = 100;
    [HideInInspector]
    public float damageICaused = 0;
    [HideInInspector]
    public float damageICausedSinceCapture = 0;
    [HideInInspector]
    public int rankWon = 0;
    [HideInInspector]
    public double rankWonElapsedTime = 0;
    [HideInInspector]
    public bool countdownFreeroamActive = false;
    [HideInInspector]
    public Vector3 raceStartPos = new Vector3(0, 0, 0);
    [HideInInspector]
    public Nametag nametag;
    [HideInInspector]
    public bool isLockPlayerPos = false;    // Operators menu utility:  Prevents player from cheating to best-time via self POS & ANG updates.
    [HideInInspector]
    public bool isRaceBot = false;	// Racemode AI
    [HideInInspector]
    public bool isBot = false;	// Arenamode AI
    /// <summary>
    /// Rigidbody drag read in Awake. revive restores it after explode has set drag to zero for
    /// jets.
    /// </summary>
    private float originalDrag;

    public virtual void Awake()
    {
        // Main must run first: it sizes wheels from the front and rear wheel arrays before Start
        // fills it.
        Main();
        g = (Game)UnityEngine.Object.FindObjectOfType(typeof(Game));
        tf = transform;
        carCam = (CarCam)UnityEngine.Object.FindObjectOfType(typeof(CarCam));
        if ((bool)tf.Find("Nametag")) { nametag = (Nametag)tf.Find("Nametag").GetComponent(typeof(Nametag)); }
        // CARS ONLY:
        if (carTypeNum > 0)
        {
            // carTypeNum 0 marks something that is not a car. It gets no Rigidbody here, and a
            // player of that kind locks the cursor instead.
            rb = (Rigidbody)GetComponent(typeof(Rigidbody));
            originalDrag = rb.drag;
            if (!isPickUp) { isInCar = true; }
        }
        else if (isPlayer) { Screen.lockCursor = true; }
        sound = (SoundController)transform.GetComponent(typeof(SoundController));
        if (!(bool)sound) { print("Car WARNING: No SoundController attached!"); }
        // init runs only when a SoundController exists and isInCar was set just above.
        // insertPlayer calls init for vehicles entered later.
        if ((bool)sound && isInCar) { sound.init(); } else { print("Sound ignored!"); }

        if ((bool)tf.FindChild("gun")) { gun = (Gun)tf.FindChild("gun").GetComponent(typeof(Gun)); }

        // The vehicle starts with the low-detail proxy hidden and the full Body shown. FixedUpdate
        // swaps the two as the vehicle leaves or enters the camera's view.
        proxyVis = tf.FindChild("proxyVis");
        showChildren(proxyVis, false);
        carVis = tf.FindChild("Body");
        showChildren(carVis, true);

        // Skidmarks:
        if (isPlayer && (bool)g)
        {
            // Only the player's car gets a skid mark template, chosen by the level's ground type.
            // Any other ground type leaves skidmarks null, and then SetUpSkidmarks does nothing.
            string gt = g.groundType;
            if (gt == "street") { skidmarks = skidmarks_Street; }
            else if (gt == "dirt") { skidmarks = skidmarks_Dirt; }
            else if (gt == "snow") { skidmarks = skidmarks_Snow; }
        }
        // The tag records the vehicle's role: pick-up car, player, or enemy for everything else.
        if (isPickUp) { gameObject.tag = "PickUpCar"; }
        else if (isPlayer) { gameObject.tag = "Player"; }
        else { gameObject.tag = "enemy"; }

        // TURBO METER ASSIGNMENT:
        if (isPlayer || isPickUp) { if (!(bool)turboMeter && carCam != null && (bool)carCam.transform.FindChild("speedometer")) { turboMeter = carCam.transform.FindChild("speedometer").transform.FindChild("Turbometer").transform.FindChild("TurbometerBubbles").gameObject; } }
        // wakeSprayR must exist whenever wakeSprayL does, and wakeSprayRB whenever wakeSprayLB
        // does. UpdateBoatGraphics uses the left and right sprays without checking them.
        if ((bool)tf.FindChild("wakeSprayL"))
        {
            wakeSprayL = tf.FindChild("wakeSprayL").gameObject;
            wakeSprayR = tf.FindChild("wakeSprayR").gameObject;
            if ((bool)tf.FindChild("wakeSprayLB"))
            {
                wakeSprayLB = tf.FindChild("wakeSprayLB").gameObject;
                wakeSprayRB = tf.FindChild("wakeSprayRB").gameObject;
            }
        }
        // The health bar and its green child are optional. addHealth, setVisible and revive check
        // healthBar for null before using it.
        if (tf.FindChild("HealthBar") != null)
        {
            healthBar = tf.FindChild("HealthBar").gameObject;
            healthBarGreenTF = healthBar.transform.FindChild("HealthGreen");
        }
    }

    public virtual void Start()
    {
        // Continuous collision detection keeps the fast player car from passing through thin
        // colliders between physics steps.
        if (isPlayer && rb != null) { rb.collisionDetectionMode = CollisionDetectionMode.Continuous; }
        // sndBoost plays only the boost and powerdown sounds, and Update stops it before each new
        // one. snd plays the other one-shot effects, so those are never cut off.
        snd = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
        sndBoost = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
        if ((bool)g && (bool)g.water)
        {
            // Boats float 0.4 above the water plane and float-tire cars 5 above it. Levels without
            // water leave waterY at 0.
            waterY = g.water.transform.position.y;
            if (type == "boat") { waterY += 0.4f; }
            else if (hasFloatTires) { waterY += 5; }
        }
        // Stored as a GameObject array, so explode can cast it back with "as GameObject[]" and
        // spawn one blast tire per wheel object.
        Wheels = new GameObject[] { WheelFL, WheelFR, WheelBL, WheelBR };
        if (TurboDust != null) { showChildren(TurboDust, false); }

        // Other vehicles keep only the left headlight, moved onto the centre line.
        if ((bool)tf.FindChild("HeadlightL"))
        {
            tf.FindChild("HeadlightL").light.enabled = true;
            tf.FindChild("HeadlightR").light.enabled = true;
            if (!isPlayer)
            {
                tf.FindChild("HeadlightR").light.enabled = false;
                Vector3 headlightPos = tf.FindChild("HeadlightL").light.transform.localPosition;
                headlightPos.x = 0;
                tf.FindChild("HeadlightL").light.transform.localPosition = headlightPos;
            }
        }
        switch (type)
        {
            case "car":
                // Car type 4 gets a lower angular speed limit than the default of 2.
                if (carTypeNum == 4) { maxAngVel = 1.6f; }
                SetupWheelColliders();
                SetUpSkidmarks();
                break;
            case "tank":
                maxAngVel = 1.2f;
                // Tanks use four named roller colliders instead of SetupWheelColliders, and the
                // same transform serves as both wheel and tire graphic.
                wheels[0] = new Wheel();
                wheels[0].collider = (WheelCollider)tf.FindChild("Collider_rolwheel_left_01").GetComponent(typeof(WheelCollider));
                wheels[0].wheelGraphic = tf.FindChild("rolwheel_left_01");
                wheels[0].tireGraphic = wheels[0].wheelGraphic;
                wheels[1] = new Wheel();
                wheels[1].collider = (WheelCollider)tf.FindChild("Collider_rolwheel_right_01").GetComponent(typeof(WheelCollider));
                wheels[1].wheelGraphic = tf.FindChild("rolwheel_right_01");
                wheels[1].tireGraphic = wheels[1].wheelGraphic;
                wheels[2] = new Wheel();
                wheels[2].collider = (WheelCollider)tf.FindChild("Collider_rolwheel_left_07").GetComponent(typeof(WheelCollider));
                wheels[2].wheelGraphic = tf.FindChild("rolwheel_left_07");
                wheels[2].tireGraphic = wheels[2].wheelGraphic;
                wheels[3] = new Wheel();
                wheels[3].collider = (WheelCollider)tf.FindChild("Collider_rolwheel_right_07").GetComponent(typeof(WheelCollider));
                wheels[3].wheelGraphic = tf.FindChild("rolwheel_right_07");
                wheels[3].tireGraphic = wheels[3].wheelGraphic;
                SetUpSkidmarks();
                break;
            case "jet":
                SetupWheelColliders();
                SetUpSkidmarks();
                break;
            case "boat":
                {
                    // Boats drop all wheels and skid marks. Collisions between their proxy
                    // collider and every water-tagged collider are ignored, so the buoyancy forces
                    // in FixedUpdate alone hold them at the surface.
                    wheels = new Wheel[0];
                    skidmarks = null;
                    GameObject[] obs = GameObject.FindGameObjectsWithTag("water");
                    int o = 0;
                    int obsCount = obs.Length;
                    while (o < obsCount)
                    {
                        if ((bool)obs[o].collider) { Physics.IgnoreCollision(transform.FindChild("proxy").collider, obs[o].collider); }
                        o++;
                    }
                    break;
                }
            default: skidmarks = null; break;
        }
        // Setup COM + topSpeed:
        if (centerOfMass != null) { rb.centerOfMass = centerOfMass.localPosition; }
        // assignTopSpeed also builds the gear tables, so it must run before the first FixedUpdate
        // reads engineForceValues.
        assignTopSpeed(topSpeed);
        initialDragMultiplierX = dragMultiplier.x;
        // dupTrans creates a new, empty scene object that holds the spawn pose.
        startTrans = dupTrans(tf);
        if (type == "car") { rb.SetMaxAngularVelocity(maxAngVel * 4); }
        if (healthBar != null) { showChildren(healthBar, false); }
        if (TailLightL != null) { TailLightL.enabled = false; TailLightR.enabled = false; }
        // On a play level, the camera is snapped behind the player's vehicle at start.
        if ((bool)g && isPlayer && g.isPlayLevel) { moveCamToCar(); }
    }

    public virtual void assignTopSpeed(float newTopSpeed)
    {
        topSpeed = newTopSpeed;
        // Jets scale throttle with top speed: topSpeed 120 gives 0.5 + 120 / 200 = 1.1.
        if (type == "jet") { throttleCoef = (float)(0.5 + topSpeed / 200); }
        SetupGears();   // NOTE: TopSpeed must be assigned BEFORE!!
    }
    public virtual void setID(int num)
    {
        enemyID = num;
        // Each AI index adds 0.15 and each unlock level adds 0.1 to the base, capped at 2. With id
        // 2 at unlock level 3: 0.35 + 0.3 + 0.3 = 0.95. The additions build on the current value,
        // so each call adds again.
        enemySpeedCoef += enemyID * 0.15f;
        enemySpeedCoef += g.unlockLevel * 0.1f;
        if (enemySpeedCoef > 2) { enemySpeedCoef = 2; }
    }

    public virtual Transform dupTrans(Transform origTF)
    {
        // Creates a new GameObject on every call and copies only position and rotation.
        Transform newTF = new GameObject().transform;
        newTF.position = origTF.position;
        newTF.rotation = origTF.rotation;
        return newTF;
    }

    public virtual void insertPlayer()
    {
        // Player just jumped into this Car.
        isPlayer = true;
        // Clearing optimized undoes any proxy-mesh state left from before. FixedUpdate skips the
        // optimization checks for players.
        optimized = false;
        sound.init();
        print("TODO: play ignition sound!");
        snd.PlayOneShot(snd_Ignition);
        stopFreezeMode();
    }

    public virtual void ejectPlayer()
    {
        isPlayer = false;
        print("ejectPlayer:  TODO: play engine power-down sound!");
        // Freezing zeroes the input and holds the handbrake, so the empty vehicle comes to rest.
        startFreezeMode();
    }

    public virtual void showChildren(GameObject obj, bool @bool)
    {
        if (obj == null) { return; }
        // Walks only two levels below obj: its children and grandchildren. Deeper renderers keep
        // their state, and unlike the Transform overload, obj's own renderer is not changed.
        for (int i = 0; i < obj.transform.GetChildCount(); i++)
        {
            Transform ichild = obj.transform.GetChild(i);  // ichild = "Body", "VisRootR", etc
            if ((bool)ichild.renderer) { ichild.renderer.enabled = @bool; }
            for (int j = 0; j < ichild.transform.GetChildCount(); j++)
            {
                Transform jchild = ichild.transform.GetChild(j);
                if ((bool)jchild.renderer) { jchild.renderer.enabled = @bool; }
            }
        }
    }

    public virtual void showChildren(Transform obj, bool @bool)
    {
        if (obj == null) { return; }
        // This overload also toggles obj's own renderer, then the same two levels of descendants.
        if ((bool)obj.renderer) { obj.renderer.enabled = @bool; }
        for (int i = 0; i < obj.transform.GetChildCount(); i++)
        {
            Transform ichild = obj.transform.GetChild(i);  // ichild = "Body", "VisRootR", etc
            if ((bool)ichild.renderer) { ichild.renderer.enabled = @bool; }
            for (int j = 0; j < ichild.transform.GetChildCount(); j++)
            {
                Transform jchild = ichild.transform.GetChild(j);
                if ((bool)jchild.renderer) { jchild.renderer.enabled = @bool; }
            }
        }
    }

    public virtual void SetupWheelColliders()
    {
        // The friction curve must exist before SetupWheel assigns it to the new colliders.
        SetupWheelFrictionCurve();
        int wheelCount = 0;
        Transform[] front = frontWheels;
        int frontCount = front.Length;
        // Front wheels take the first slots and rear wheels follow them. The local wheelCount here
        // hides the field of the same name.
        for (int i = 0; i < frontCount; i++)
        {
            Transform frontWheel = front[i];
            wheels[wheelCount] = SetupWheel(frontWheel, true);
            wheelCount++;
        }
        Transform[] rear = rearWheels;
        int rearCount = rear.Length;
        for (int i = 0; i < rearCount; i++)
        {
            Transform rearWheel = rear[i];
            wheels[wheelCount] = SetupWheel(rearWheel, false);
            wheelCount++;
        }
    }

    public virtual void assignTeam(string newTeamName)
    {
        print(RuntimeServices.op_Addition("assignTeam:", newTeamName));
        teamName = newTeamName;
        // Any team name other than blue makes blue the enemy team.
        if (teamName == "blue") { enemyTeamName = "red"; }
        else { enemyTeamName = "blue"; }
        MeshRenderer[] renderers = colorRenderers;
        int rendererCount = renderers.Length;
        for (int r = 0; r < rendererCount; r++)
        {
            MeshRenderer cr = renderers[r];
            bool foundColorMe = false;
            int i = 0;
            Material[] mats = cr.materials;
            int matCount = mats.Length;
            while (i < matCount)
            {
                // Only materials whose names begin with ColorMe are tinted, and boats get softer
                // tints. Every material name must be at least 7 characters long, because
                // Substring(0, 7) throws otherwise.
                if (mats[i].name.Substring(0, 7) == "ColorMe")
                {
                    foundColorMe = true;
                    if (teamName == "blue")
                    {
                        mats[i].color = Color.blue;
                        if (type == "boat") { mats[i].color = new Color(0.4f, 0.4f, 0.7f); }
                    }
                    else
                    {
                        mats[i].color = Color.red;
                        if (type == "boat") { mats[i].color = new Color(0.7f, 0.4f, 0.4f); }
                    }
                }
                i++;
            }
            // A renderer with no ColorMe material gets a whole material loaded from Resources,
            // named "car" plus carTypeNum plus the team, such as car2blue.
            if (!foundColorMe) { cr.material = (Material)Resources.Load(RuntimeServices.op_Addition(RuntimeServices.op_Addition("car", carTypeNum), newTeamName)); }
        }
        nametag.assignTeam(teamName);
        // Everything except the player is an enemy when its team differs from the player's, so
        // g.player must be assigned before this runs.
        if (!isPlayer) { isEnemy = teamName != g.player.teamName; }
        // initPos comes last because the spawn point depends on teamName.
        initPos();
    }

    public virtual void initPos()
    {
        // sp starts as a new empty object; later branches may move it or replace it with a scene
        // transform.
        Transform sp = new GameObject().transform;
        // A scene object named dbcarpos overrides every spawn rule and turns on dbMode, which also
        // turns off path tracking and path-based resets.
        if ((bool)GameObject.Find("dbcarpos"))
        {
            // Debugging
            dbMode = true;
            sp.transform.position = GameObject.Find("dbcarpos").transform.position;
            sp.transform.rotation = GameObject.Find("dbcarpos").transform.rotation;
        }
        else if (Game.multiplayerMode == "arena")
        {
            // Arena spawns need a spawnPos_ object for the team. Without one, the method returns
            // and the vehicle stays where it is.
            if (!(bool)GameObject.Find(RuntimeServices.op_Addition("spawnPos_", teamName)))
            {
                print(RuntimeServices.op_Addition(RuntimeServices.op_Addition("initPos:WARNING:  no spawnPos_", teamName), " found!  (ABORT)"));
                return;
            }
            sp = GameObject.Find(RuntimeServices.op_Addition("spawnPos_", teamName)).transform;
        }
        else
        {
            // Races spawn at raceStartPos when it is non-zero, otherwise at the first path point.
            // Both cases use that point's rotation.
            Point p = ((Point)Game.paths.points[0]);
            if (raceStartPos != new Vector3(0, 0, 0))
            {
                sp.position = raceStartPos;
                print("initPos: raceStartPos=" + raceStartPos);
            }
            else { sp.position = p.position; print("USING POINT position"); }
            sp.rotation = p.rotation;
            print(RuntimeServices.op_Addition("spawnPos=", sp.position));
        }

        if ((bool)sp)
        {
            tf.position = sp.position;
            tf.rotation = sp.rotation;
            startTrans = dupTrans(tf);
            // Other vehicles are parked 999 units above their spawn point, while the player is
            // placed on the track by resetToTrack.
            if (!isPlayer) { Vector3 pos; tf.position = pos = new Vector3(tf.position.x, tf.position.y + 999, tf.position.z); }
            else { resetToTrack(); }
        }

        // If the team has an air base, a jet spawns at its launchPos child instead, whatever the
        // earlier branches chose.
        if (type == "jet" && (bool)GameObject.Find(RuntimeServices.op_Addition("BaseTeamAir-", teamName)))
        {
            tf.position = GameObject.Find(RuntimeServices.op_Addition("BaseTeamAir-", teamName)).transform.FindChild("launchPos").transform.position;
            tf.rotation = GameObject.Find(RuntimeServices.op_Addition("BaseTeamAir-", teamName)).transform.FindChild("launchPos").transform.rotation;
        }
    }

    public virtual void SetupWheelFrictionCurve()
    {
        // Built from the inspector's slip and value fields and kept in wfc for reuse.
        this.wfc = new WheelFrictionCurve();
        wfc.extremumSlip = extremumSlip;
        wfc.extremumValue = extremumValue;
        wfc.asymptoteSlip = asymptoteSlip;
        wfc.asymptoteValue = asymptoteValue;
        wfc.stiffness = stiffness;
    }
    public virtual Wheel SetupWheel(Transform wheelTransform, bool isFrontWheel)
    {
        Wheel wheel = new Wheel();
        GameObject m_wheelMesh = null;
        WheelCollider wheelCollider = null;

        // With a template WheelCollider, its spring, mass, radius, center, travel and friction are
        // copied, and suspensionRange takes its travel. Without one, the spring comes from the
        // front or rear constants and only sideways friction uses wfc.
        if ((bool)this.wheelCollider)
        {
            m_wheelMesh = new GameObject(RuntimeServices.op_Addition(((UnityEngine.Object)wheelTransform).name, " Collider"));
            m_wheelMesh.transform.parent = rb.transform;
            m_wheelMesh.transform.position = wheelTransform.position;
            m_wheelMesh.transform.rotation = wheelTransform.rotation;
            wheelCollider = m_wheelMesh.AddComponent(typeof(WheelCollider)) as WheelCollider;
            wheelCollider.suspensionSpring = this.wheelCollider.suspensionSpring;
            wheelCollider.mass = this.wheelCollider.mass;
            wheelCollider.radius = this.wheelCollider.radius;
            wheelCollider.center = this.wheelCollider.center;
            wheelCollider.suspensionDistance = this.wheelCollider.suspensionDistance;
            wheelCollider.sidewaysFriction = this.wheelCollider.sidewaysFriction;
            wheelCollider.forwardFriction = this.wheelCollider.forwardFriction;
            wheel.collider = wheelCollider;
            suspensionRange = wheel.collider.suspensionDistance;
        }
        else
        {
            // The collider lives on its own child of the rigidbody, so the wheel graphic can move
            // without moving the collider.
            m_wheelMesh = new GameObject(RuntimeServices.op_Addition(((UnityEngine.Object)wheelTransform).name, " Collider"));  // WheelCollider needs to be separated
            m_wheelMesh.transform.position = wheelTransform.position;
            m_wheelMesh.transform.parent = rb.transform;
            m_wheelMesh.transform.rotation = wheelTransform.rotation;
            wheelCollider = m_wheelMesh.AddComponent(typeof(WheelCollider)) as WheelCollider;
            wheelCollider.suspensionDistance = suspensionRange;
            JointSpring m_spring = wheelCollider.suspensionSpring;
            if (isFrontWheel) { m_spring.spring = suspensionSpringFront; } else { m_spring.spring = suspensionSpringRear; }
            m_spring.damper = suspensionDamper;
            wheelCollider.suspensionSpring = m_spring;
            wheelCollider.sidewaysFriction = wfc;
            wheel.collider = wheelCollider;
        }
        wheel.wheelGraphic = wheelTransform;
        // GetComponentsInChildren lists the wheel transform itself first, so index 1 is its first
        // descendant, which becomes the tire graphic.
        if (UnityScript.Lang.Extensions.get_length(wheelTransform.GetComponentsInChildren(typeof(Transform))) > 1)
        {
            wheel.tireGraphic = wheelTransform.GetComponentsInChildren(typeof(Transform))[1].transform;
        }
        if (type != "car" && wheel.tireGraphic != null) { wheel.tireGraphic.renderer.enabled = false; } // Hide the tires on anything but cars
        // Each front wheel is moved under a new Steer Column object, which UpdateWheelGraphics
        // turns by steer times maximumTurn while the tire spins on its own axis. Rear wheels are
        // the drive wheels.
        if (isFrontWheel)
        {
            wheel.steerWheel = true;
            m_wheelMesh = new GameObject(RuntimeServices.op_Addition(((UnityEngine.Object)wheelTransform).name, " Steer Column"));
            m_wheelMesh.transform.position = wheelTransform.position;
            m_wheelMesh.transform.rotation = wheelTransform.rotation;
            m_wheelMesh.transform.parent = transform;
            wheelTransform.parent = m_wheelMesh.transform;
        }
        else
        {
            wheel.driveWheel = true;
        }
        return wheel;
    }

    public virtual void SetupGears()
    {
        this.engineForceValues = new float[numberOfGears];
        this.gearSpeeds = new float[numberOfGears];

        int index = 0;
        // Each gear adds a quarter of the speed still left. With topSpeed 120 and five gears, the
        // thresholds are 30, 52.5, 69.4, 82.0 and 91.5. numberOfGears must be at least 1.
        float remainingForce = topSpeed;
        for (index = 0; index < numberOfGears; index++)
        {
            if (index > 0) { gearSpeeds[index] = (float)(remainingForce / 4 + gearSpeeds[index - 1]); }
            else { gearSpeeds[index] = (float)(remainingForce / 4); }
            remainingForce -= remainingForce / 4;
        }

        // The last threshold never reaches topSpeed, so this ratio rescales the power. Here 120 /
        // 91.5 is about 1.31.
        float offsetPercentage = topSpeed / gearSpeeds[((Array)gearSpeeds).Length - 1];

        for (index = 0; index < numberOfGears; index++)
        {
            // Each gear's limit is its threshold squared times that ratio. 30 squared times 1.31
            // is about 1180, and the last gear works out to topSpeed times its threshold, about
            // 10980.
            float desiredForceOnSqr = (float)(gearSpeeds[index] * gearSpeeds[index]);
            engineForceValues[index] = desiredForceOnSqr * offsetPercentage;
        }
    }

    public virtual void SetUpSkidmarks()
    {
        // Only the player keeps skid marks. The template chosen in Awake is cloned at the origin,
        // so each car draws into its own trail, and the clone's child ParticleEmitter becomes
        // skidSmoke.
        if (!isPlayer) { skidmarks = null; }
        else if (skidmarks)
        {
            skidmarks = (Meshtrail)UnityEngine.Object.Instantiate(skidmarks, new Vector3(0, 0, 0), Quaternion.identity);
            skidSmoke = (ParticleEmitter)skidmarks.GetComponentInChildren(typeof(ParticleEmitter));
            // One timer per wheel slot, each starting at zero.
            skidmarkTime = new float[4];
            int i2 = 0;
            float[] times = skidmarkTime;
            int timeCount = times.Length;
            while (i2 < timeCount)
            {
                times[i2] = 0.0f;
                i2++;
            }
        }
    }

    public virtual void addHealth(float amount)
    {
        // Ignored while the vehicle is inactive, already dead, finished or frozen, so both damage
        // and regeneration stop in those states.
        if (!isActive || health <= 0 || enemyIsFinished || cFreezeMode != 0) { return; }
        // Turn on enemy name when I get shot:
        if (isEnemy && !(amount >= 0)) { nametag.showEnemyTag(); }
        // Negative amounts are damage. The result is capped at 100 but has no floor before the
        // explode check.
        health += amount;
        if (health > 100) { health = 100; }
        else
        {
            // Only damage shows the bar: for 100 frames on other vehicles, 40 on the player. The
            // green part's y scale is health as a fraction, so 35 health gives 0.35.
            if (healthBar != null && !(amount >= 0))
            {
                if (!isPlayer) { cShowHealth = 100; }
                else { cShowHealth = 40; }
                showChildren(healthBar, true);
                float healthVal = health * 0.01f;
                Vector3 pos;
                healthBarGreenTF.localScale = pos = new Vector3(healthBarGreenTF.localScale.x, healthVal, healthBarGreenTF.localScale.z);
            }
            // Reaching zero or below hides the bar and explodes. Later calls return at the first
            // check, because health is no longer above 0.
            if (!(health > 0)) { cShowHealth = 0; showChildren(healthBar, false); explode(); }
        }
    }
    public virtual void updateHealth(float newHealth)
    {
        // Turns an absolute health value into a difference, so the same cap, bar and explode rules
        // apply. For example, health 80 and newHealth 50 calls addHealth(-30).
        if (newHealth != health) { addHealth(newHealth - health); }
    }

    public virtual void explode()
    {
        // isActive is cleared below, so a second call for the same death returns here.
        if (!isActive) { return; }
        // When carTypeNum is 0, the death is also handed to a totalDamage handler on the same
        // object.
        if (carTypeNum == 0) { SendMessage("totalDamage", 100); }
        if (isPlayer && gun != null) { gun.reset(); }
        if ((bool)snd) { snd.PlayOneShot(snd_Explode, 1.0f); }
        else { print("WARNING: no snd!"); }
        isActive = false;
        // Zero suspension travel drops the wreck onto its wheel colliders; revive restores
        // suspensionRange.
        if (wheels != null && wheels.Length != 0)
        {
            Wheel[] allWheels = wheels;
            int allWheelCount = allWheels.Length;
            for (int i = 0; i < allWheelCount; i++)
            {
                Wheel wheel = allWheels[i];
                if (wheel != null) { wheel.collider.suspensionDistance = 0; }
            }
        }
        if ((bool)rb)
        {
            // The wreck falls under gravity, and jets also lose their drag.
            rb.useGravity = true;
            if (type == "jet") { rb.drag = 0; }
        }
        if ((bool)tf.FindChild("HeadlightL"))
        {
            tf.FindChild("HeadlightL").light.enabled = isActive;
            tf.FindChild("HeadlightR").light.enabled = isActive;
            if (!isPlayer) { tf.FindChild("HeadlightL").light.enabled = isActive; }
        }
        // The respawn counter is in frames because Update takes about one off per frame, so a
        // respawnDelay of 3 gives 180. In multiplayer, other vehicles instead hide for 120 frames
        // and respawn as soon as the hiding ends.
        cGotoCheckpoint = (int)(60 * g.respawnDelay);
        if (!string.IsNullOrEmpty(Game.multiplayerMode) && !isPlayer) { cGotoCheckpoint = 1; cHideMe = 120; }
        UnityEngine.Object.Instantiate(fx_explode, tf.position, Quaternion.identity);
        // Each debris piece spawns within 2 units of a point 1 unit above the car. It is pushed
        // away from the car and in a random direction, and it also gets the car's velocity.
        if (blastObjs != null && blastObjs.Length != 0 && carTypeNum > 0)
        {
            GameObject[] blasts = blastObjs;
            int blastCount = blasts.Length;
            for (int i = 0; i < blastCount; i++)
            {
                GameObject blastObj = blasts[i];
                GameObject brokenCarPiece = (GameObject)UnityEngine.Object.Instantiate(blastObj, tf.position + new Vector3(0, 1, 0) + UnityEngine.Random.onUnitSphere * 2.0f, Quaternion.identity);
                brokenCarPiece.rigidbody.AddForce((brokenCarPiece.transform.position - transform.position) * 900);
                brokenCarPiece.rigidbody.AddForce(UnityEngine.Random.onUnitSphere * (float)1000);
                brokenCarPiece.rigidbody.velocity = brokenCarPiece.rigidbody.velocity + rb.velocity;
            }
        }
        // Blast tires spawn only when the vehicle is not underwater, one for each wheel object
        // listed in Start.
        if (Wheels != null && Wheels.Length != 0 && carTypeNum > 0 && isUnderWater == 0)
        {
            GameObject[] wheelObjs = Wheels as GameObject[];
            int wheelObjCount = wheelObjs.Length;
            for (int i = 0; i < wheelObjCount; i++)
            {
                GameObject brokenWheel = wheelObjs[i];
                Rigidbody tire = (Rigidbody)UnityEngine.Object.Instantiate(BlastTire, brokenWheel.transform.position + new Vector3(0, 1, 0), Quaternion.identity);
                tire.AddForce((tire.transform.position - transform.position) * 900);
                tire.AddForce(UnityEngine.Random.onUnitSphere * (float)1000);
                tire.velocity = tire.velocity + rb.velocity;
            }
        }
        // Hide car:
        setVisible(false);
        // Dying while carrying a flag in arena mode drops the flag and sets killedHoldingFlag,
        // which revive clears.
        if (Game.multiplayerMode == "arena" && (bool)flagAttached) { flagAttached.drop(); flagAttached = null; killedHoldingFlag = true; }
    }

    public virtual void setVisible(bool @bool)
    {
        if (healthBar != null) { showChildren(healthBar, @bool); }
        // CARS ONLY:
        if (carTypeNum > 0)
        {
            // Turbo dust is only hidden here; Update shows it again whenever turbo is active.
            if (gun != null) { gun.gameObject.active = @bool; }
            if (TurboDust != null) { if (!@bool) { showChildren(TurboDust, false); } }
            // Every wheel needs a tireGraphic; tank wheels use the roller transform for it.
            if (wheels != null && wheels.Length != 0)
            {
                Wheel[] allWheels = wheels;
                int allWheelCount = allWheels.Length;
                for (int i = 0; i < allWheelCount; i++)
                {
                    Wheel wheel = allWheels[i];
                    wheel.tireGraphic.gameObject.active = @bool;
                }
            }
        }
    }
    public virtual void revive()
    {
        setVisible(true);
        isActive = true;
        // Boats have an empty wheels array, so this loop simply does nothing for them.
        Wheel[] allWheels = wheels;
        int allWheelCount = allWheels.Length;
        for (int i = 0; i < allWheelCount; i++)
        {
            Wheel wheel = allWheels[i];
            wheel.collider.suspensionDistance = suspensionRange;
        }
        if ((bool)rb)
        {
            // Jets fly without gravity; every other type gets gravity back.
            rb.useGravity = type != "jet";
            rb.drag = originalDrag;
        }
        if ((bool)tf.FindChild("HeadlightL"))
        {
            tf.FindChild("HeadlightL").light.enabled = isActive;
            tf.FindChild("HeadlightR").light.enabled = isActive;
            if (!isPlayer) { tf.FindChild("HeadlightL").light.enabled = isActive; }
        }
        killedHoldingFlag = false;
        // Health and turbo refill completely. The caller then places the vehicle, as Update does
        // with gotoCheckpoint.
        health = 100;
        turboJuice = 100;
        if (healthBar != null) { showChildren(healthBar, false); }
        if (carTypeNum == 0) { SendMessage("revivePlayer"); }
    }

    public virtual void gotoCheckpointNum(int num)
    {
        GameObject checkpointObj = null;
        // Moves the vehicle 15 units above the object named respawn plus num and remembers that
        // object, so gotoCheckpoint skips it next time. An unknown number does nothing, and
        // velocity is kept.
        if ((bool)GameObject.Find(RuntimeServices.op_Addition("respawn", num)))
        {
            checkpointObj = GameObject.Find(RuntimeServices.op_Addition("respawn", num));
            cStuckframes = 0;
            tf.position = checkpointObj.transform.position + Vector3.up * 15;
            prevRespawnObj = checkpointObj;
            if (isPlayer) { moveCamToCar(); }
        }
    }

    public virtual void gotoCheckpoint()
    {
        cGotoCheckpoint = 0;
        // When carTypeNum is 0, only the counter is cleared.
        if (carTypeNum == 0) { return; }
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        // A jet respawns at its team's air base launch point when there is one.
        if (type == "jet" && (bool)GameObject.Find(RuntimeServices.op_Addition("BaseTeamAir-", teamName)))
        {
            tf.position = GameObject.Find(RuntimeServices.op_Addition("BaseTeamAir-", teamName)).transform.FindChild("launchPos").transform.position;
            tf.rotation = GameObject.Find(RuntimeServices.op_Addition("BaseTeamAir-", teamName)).transform.FindChild("launchPos").transform.rotation;
        }
        else
        {
            GameObject checkpointObj = null;
            if ((bool)GameObject.Find("respawn1"))
            {
                // Checks respawn1, respawn2 and so on until a name is missing. It takes the first
                // point that is not the previous respawn and lies more than 100 and less than 2000
                // units away. A vehicle 50 units from respawn1 and 500 from respawn2 goes to
                // respawn2.
                for (int i = 1; i < 999; i++)
                {
                    checkpointObj = GameObject.Find(RuntimeServices.op_Addition("respawn", i));
                    if (!(bool)checkpointObj) { break; }
                    if (checkpointObj != prevRespawnObj)
                    {
                        float dist = Vector3.Distance(tf.position, checkpointObj.transform.position);
                        if (!(dist <= 100) && !(dist >= 2000))
                        {
                            cStuckframes = 0;
                            tf.position = checkpointObj.transform.position + Vector3.up * 15;
                            prevRespawnObj = checkpointObj;
                            if (isPlayer) { moveCamToCar(); }
                            return;
                        }
                    }
                }
            }
            // If no respawn point qualifies, the vehicle goes back to the path or to its start
            // pose.
            resetToTrack();
        }
    }
    public virtual void moveCamToCar()
    {
        // Places the camera 10 units behind and 5 units above the vehicle, looking at a point 2
        // units above it.
        Camera.main.transform.position = tf.position - tf.forward * 10 + new Vector3(0, 5, 0);
        Camera.main.transform.LookAt(tf.position + Vector3.up * 2);
    }
    public virtual void resetToTrack()
    {
        if ((bool)rb)
        {
            rb.velocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;
        }
        cStuckframes = 0;
        // The path-based reset runs only outside arena and debug mode, and only when path points
        // exist. Otherwise the vehicle returns to startTrans.
        if (Game.multiplayerMode != "arena" && !dbMode && Game.paths != null && Game.paths.points.length != 0)
        {
            // First backs up five path points, stopping at 0.
            pCurPathNum -= 5;
            if (pCurPathNum < 0) { pCurPathNum = 0; }
            // In a level with water, cars keep stepping back one point at a time. Each step
            // raycasts down from 10 units above the point, and the search stops after more than 10
            // points in a row with ground more than 1 unit above the water, or at index 1.
            if (type == "car" && g.water != null)
            {
                print("resetToTrack():Car");
                int baseOnWater = 0;
                for (int i = 1; i < 1000; i++)
                {
                    pCurPathNum--;
                    if (pCurPathNum < 1) { pCurPathNum = 1; break; }
                    RaycastHit hit;
                    if (Physics.Raycast(((Point)Game.paths.points[pCurPathNum]).position + new Vector3(0, 10, 0), -Vector3.up, out hit, float.PositiveInfinity))
                    {
                        if (!(hit.point.y <= g.water.transform.position.y + 1)) { baseOnWater++; if (baseOnWater > 10) { break; } }
                        else { baseOnWater = 0; }
                    }
                }
            }
            // The vehicle is placed 2 units above the chosen path point, with that point's
            // rotation.
            tf.position = ((Point)Game.paths.points[pCurPathNum]).position + new Vector3(0, 2, 0);
            tf.rotation = ((Point)Game.paths.points[pCurPathNum]).rotation;
        }
        else
        {
            tf.position = startTrans.position;
            tf.rotation = startTrans.rotation;
        }
        if (isPlayer) { Camera.main.transform.position = tf.position - tf.forward * 10 + new Vector3(0, 5, 0); }
        // Jets are lifted 60 units so they restart in the air.
        if (type == "jet") { Vector3 pos; tf.position = pos = new Vector3(tf.position.x, tf.position.y + 60, tf.position.z); }
    }

    public virtual void Update()
    {
        float targetAngle = 0;
        // In the Garage scene, only the wheel graphics update, with zero velocity.
        if (Application.loadedLevelName == "Garage") { UpdateWheelGraphics(Vector3.zero); return; }
        if (g == null) { return; }
        // Every car copies isInCar from the player, so all vehicles stop updating while the player
        // is out of a car.
        if (carTypeNum > 0) { isInCar = g.player.isInCar; }
        if (g.mode == "pan" || g.mode == "init" || g.paused || !isInCar) { return; }
        // During countdown, unless free roam is on, Update stops here; cars also have their
        // velocity zeroed.
        if (g.mode == "countdown" && !countdownFreeroamActive)
        {
            if (type == "car")
            {
                rb.velocity = Vector3.zero;
                rb.angularVelocity = Vector3.zero;
            }
            return;
        }
        // Update the car component and model position for hide mode
        if (cHideMe != 0)
        {
            // The int cast truncates, so the counter drops by one per frame. Until it reaches 0,
            // the vehicle is held at y 999999.
            cHideMe = (int)(cHideMe - Time.deltaTime);
            if (cHideMe <= 0) { cHideMe = 0; }
            else
            {
                int y = 999999;
                Vector3 pos;
                tf.position = pos = new Vector3(tf.position.x, y, tf.position.z);
                return;
            }
        }
        if (!isActive)
        {
            // Respawn timer:
            if (cGotoCheckpoint != 0)
            {
                // The same per-frame countdown. At zero, the vehicle is revived before
                // gotoCheckpoint positions it.
                cGotoCheckpoint = (int)(cGotoCheckpoint - Time.deltaTime);
                if (cGotoCheckpoint <= 0) { cGotoCheckpoint = 0; revive(); gotoCheckpoint(); }
            }
            return;
        }
        else { addHealth(healthRegenRate * 0.5f * Time.deltaTime); }
        // Path progress is tracked only in race mode, outside arena and debug mode.
        if (Game.multiplayerMode != "arena" && !dbMode && g.mode == "race") { updatePathPos(); }
        if (isPlayer)
        {
            // Any key press updates timeOfLastActivity.
            if (Input.anyKey) { timeOfLastActivity = Time.time; }
            if (cFreezeMode != 0 || carTypeNum == 0) { pressingTurbo = false; turboActive = false; throttle = 0; steer = 0; }
            else
            {
                // Holding Z moves throttle toward full by 5 times deltaTime of the remaining gap
                // each frame, instead of reading the Vertical axis.
                if (Input.GetKey(KeyCode.Z)) { throttle = Mathf.Lerp(throttle, 1, Time.deltaTime * 5); }
                else { throttle = Input.GetAxis("Vertical"); }
                CheckHandbrake();
                // In multiplayer, R starts a three-second suicide countdown at most once every 10
                // seconds; a refusal shows the wait rounded up, so 6.2 seconds after the last
                // reset it says 4. In single player, R resets to the track unless the arena mode
                // is explore.
                if (Input.GetKeyDown("r"))
                {
                    if (!string.IsNullOrEmpty(Game.multiplayerMode))
                    {
                        float deltaTime = Time.time - prevSuicideTime;
                        if (!(deltaTime <= 10)) { cCommitingSuicide = 3; g.inform("..RESETING.."); prevSuicideTime = Time.time; }
                        else { g.inform(RuntimeServices.op_Addition(RuntimeServices.op_Addition("[You cannot Reset for ", Mathf.CeilToInt(10 - deltaTime)), " seconds]")); }
                    }
                    else if (Game.arenaMode != "explore") { resetToTrack(); }
                }
                if (type == "car" || type == "boat")
                {
                    // A jump needs the lock expired, at least two wheels on the ground or the car
                    // floating, Space held, and jumpEnabled set.
                    if (cJumpLock == 0) { if (wheelsOnGround >= 2 || isFloating) { if (Input.GetKey(KeyCode.Space) && jumpEnabled) { jump(); } } }
                }
                else if (type == "jet")
                {
                    // Jets climb with Space and descend with C, changing velocity by pJumpForce
                    // per second along their up axis.
                    if (Input.GetKey(KeyCode.Space) && jumpEnabled) { rb.velocity = rb.velocity + tf.up * pJumpForce * Time.deltaTime; }
                    if (Input.GetKey(KeyCode.C)) { rb.velocity = rb.velocity - tf.up * pJumpForce * Time.deltaTime; }
                }
            }
        }
        else if (string.IsNullOrEmpty(Game.multiplayerMode) || isRaceBot)
        {
            // --MY SIMPLE DUMB AI:
            if (Game.paths.points.length != 0)
            {
                // The AI steers toward pGoalPathNum. atan2 of the point's local x and z, divided
                // by pi, gives targetAngle from -1 to 1. A point 90 degrees to the right gives
                // 0.5, which with the default coefficient is steer 2.
                Point p = ((Point)Game.paths.points[pGoalPathNum]);
                Vector3 localTarget = tf.InverseTransformPoint(p.position);
                targetAngle = Mathf.Atan2(localTarget.x, localTarget.z) / 3.1415927f;
                steer = targetAngle * enemySteerCoef;
                // Throttle drops as the turn gets sharper: at targetAngle 0.5 with the default
                // factor 1.2, 0.6 is taken off enemySpeedCoef.
                throttleCoef = enemySpeedCoef - Mathf.Abs(targetAngle * enemySlowTurnsCoef);
                int dist = 0;
                // On the player's lap, dist counts path points ahead of the player. Each point
                // ahead cuts throttle by 1 percent and each point behind adds 1 percent. More than
                // 10 points behind moves the AI to its goal point, when that goal lies ahead of
                // it.
                if (pCurLap == g.player.pCurLap)
                {
                    dist = pCurPathNum + 1 - g.player.pCurPathNum;
                    if (g.player.cFreezeMode == 0)
                    {
                        throttleCoef *= (float)(1.0 - dist * 0.01);
                        if (dist < -10 && pCurPathNum + 1 < pGoalPathNum)
                        {
                            pCurPathNum++;
                            tf.position = ((Point)Game.paths.points[pGoalPathNum]).position;
                            print("UPDATE enemy path!");
                            updatePathPos();
                        }
                    }
                }
                // should slow down a little when behind me, and speed up a little when in front
                float pmod = g.unlockLevel * 0.05f;
                // The unlock bonus is 5 percent per level, up to 25 percent. The result is then
                // clamped to 0.8 to 1.2 before boats get their extra factor.
                if (pmod > 0.25f) { pmod = 0.25f; }
                throttleCoef *= 1 + pmod;
                if (throttleCoef < 0.8f) { throttleCoef = 0.8f; }
                if (throttleCoef > 1.2f) { throttleCoef = 1.2f; }
                if (type == "boat") { throttleCoef *= 2.0f + g.unlockLevel * 0.04f; }
                throttle = 1;
            }
        }
        // Finished AI vehicles brake to a stop with turbo off.
        if (enemyIsFinished) { throttle = 0; steer = 0; handbrake = true; turboActive = false; }
        else
        {
            // This local holds the current frame's turbo request. The field of the same name keeps
            // the previous frame's request, so a key release can be detected.
            bool pressingTurbo = false;
            if (isPlayer)
            {
                if (type == "jet")
                {
                    // Jets turbo with W or Z; other vehicles use either Shift key when
                    // turboEnabled is set.
                    if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.Z)) { pressingTurbo = true; }
                }
                else { if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) { if (turboEnabled) { pressingTurbo = true; } } }
            }
            else if (string.IsNullOrEmpty(Game.multiplayerMode) || isBot)
            {
                // Use turboJuice under certain conditions for AI:
                if (wheelsOnGround >= 2 && !(Mathf.Abs(targetAngle) >= 0.02f)) { pressingTurbo = true; }
            }
            else { pressingTurbo = muTurboActive; }
            // The AI turbos when at least two wheels touch the ground and the target is within
            // 0.02 of straight ahead. Networked vehicles copy muTurboActive, and freeze mode
            // cancels every request.
            if (cFreezeMode != 0) { pressingTurbo = false; }
            if (pressingTurbo)
            {
                // Juice burns only while turbo is already active. It is clamped at 0, and a
                // powerdown sound plays if it runs out mid-boost.
                if (!(turboJuice <= 0))
                {
                    if (turboActive) { turboJuice -= Time.deltaTime * turboJuiceBurnRate; }
                    if (!(turboJuice >= 0))
                    {
                        turboJuice = 0;
                        // More sound hackery:  Used to turn off sound if player ran out of turbo:
                        if (turboActive) { sndBoost.Stop(); sndBoost.PlayOneShot(snd_ThrustPowerdown); }
                    }
                }
                // Turbo from empty!
                if (!turboActive && !(turboJuice <= 20)) { sndBoost.Stop(); sndBoost.PlayOneShot(snd_Boost); this.pressingTurbo = true; turboActive = true; }
                // The request is remembered for the next frame whether or not turbo started.
                // Starting needs more than 20 juice, so an empty tank must recharge past 20 before
                // it can boost again.
                this.pressingTurbo = true;
            }
            else
            {
                // Sound hackery:  Used to turn off sound if player lifted key while still having plenty of turbo:
                if (this.pressingTurbo && turboActive) { turboActive = false; sndBoost.Stop(); sndBoost.PlayOneShot(snd_ThrustPowerdown); }
                turboActive = false;
            }
            // Juice recharges only while turbo is off, and only while it is below 100.
            if (!turboActive && !(turboJuice >= 100)) { turboJuice += Time.deltaTime * turboJuiceRechargeRate; }
            if (!(turboJuice > 0)) { turboActive = false; }
            if (isPlayer && turboMeter != null)
            {
                // The bubble's z offset is Z - juice / 100 * Z, so with Z 7 and 50 juice it sits
                // at 3.5, and at full juice it sits at 0. Version 2 meters use Z 5 and then move a
                // further 2.25 back.
                if (Game.speedometerVers == 2)
                {
                    turboMeterZ = 5;
                    float z = turboMeterZ - turboJuice / 100 * turboMeterZ;
                    Vector3 pos;
                    turboMeter.transform.localPosition = pos = new Vector3(turboMeter.transform.localPosition.x, turboMeter.transform.localPosition.y, z);
                    Vector3 orig = turboMeter.transform.localPosition;
                    Vector3 pos2;
                    turboMeter.transform.localPosition = pos2 = new Vector3(orig.x, orig.y, orig.z - 2.25f);
                }
                else
                {
                    float z = turboMeterZ - turboJuice / 100 * turboMeterZ;
                    Vector3 pos;
                    turboMeter.transform.localPosition = pos = new Vector3(turboMeter.transform.localPosition.x, turboMeter.transform.localPosition.y, z);
                }
            }
            // Active turbo forces full throttle.
            if (turboActive) { throttle = 1.0f; }
            if (TurboDust != null) { if (turboActive) { showChildren(TurboDust, true); } else { showChildren(TurboDust, false); } }
            // Update if we're stuck:
            if (string.IsNullOrEmpty(Game.multiplayerMode) || isRaceBot)
            {
                // Stuck detection starts only after more than three path points have been passed
                // this lap. Throttle with speed under 3 for more than 30 frames resets the vehicle
                // to the track.
                if (pcPathsMetCurLap > 3)
                {
                    if (throttle != 0 && rb.velocity.magnitude < 3) { cStuckframes++; if (cStuckframes > 30) { print("STUCK"); cStuckframes = 0; resetToTrack(); } } else { cStuckframes = 0; }
                }
            }
            // If the car is on the side for x seconds, flip it back over
            if (!(tf.localEulerAngles.z <= 80) && !(tf.localEulerAngles.z >= 280)) { resetTimer += Time.deltaTime; }
            else { resetTimer = 0; }
            // resetTimer grows while the roll angle is between 80 and 280 degrees, that is, more
            // than 80 degrees from upright. After resetTime seconds, FlipCar rights the vehicle.
            if (!(resetTimer <= resetTime)) { FlipCar(); }
            // Update wheels graphics (bounce and turn wheel)
            if (!optimized)
            {
                // Wheel and spray graphics update only when the vehicle is not optimized. Boats,
                // and cars with float tires, also update the wake and spray.
                if (type != "boat")
                {
                    // CARS ONLY:
                    if (carTypeNum > 0)
                    {
                        UpdateWheelGraphics(relativeVelocity);
                        if (hasFloatTires) { UpdateBoatGraphics(relativeVelocity); }
                    }
                }
                else { UpdateBoatGraphics(relativeVelocity); }
            }
            // A vehicle counts as underwater only when the camera is underwater and the vehicle is
            // more than 5 units below waterY.
            if ((bool)g.cam && g.cam.isUnderwater && !(tf.position.y >= waterY - 5))  // Splash animation
            {
                isUnderWater++;
                // cam.isUnderWater here is the player's camera
                // g.cam may turn to null as the camera switches between enemy cars in the course of a netracearena match
                if (isUnderWater == 1) { snd.PlayOneShot(snd_Splash); if ((bool)fx_splash) { UnityEngine.Object.Instantiate(fx_splash, tf.position, Quaternion.identity); } }
                // Cars and jets that are not networked enemies lose waterDmg health per second
                // while underwater and self-destruct at zero.
                if (type == "car" || type == "jet")
                {
                    if (!isNetEnemy)
                    {
                        addHealth(-waterDmg * Time.deltaTime);
                        if (!(health > 0)) { selfDestruct("Drowned!"); }
                    }
                }
                return;
            }
            else { isUnderWater = 0; }
        }
    }

    public virtual void LateUpdate()
    {
        if (cShowHealth != 0)
        {
            // While cShowHealth counts down, the green bar follows health and the bar's depth is
            // 1.5 / armorCoef: armorCoef 0.5 gives 3, and armorCoef 1 gives 1.5.
            float healthVal = health * 0.01f;
            Vector3 pos;
            healthBarGreenTF.localScale = pos = new Vector3(healthBarGreenTF.localScale.x, healthVal, healthBarGreenTF.localScale.z);
            float scale = 1f / armorCoef * 1.5f;
            Vector3 pos2;
            healthBar.transform.localScale = pos2 = new Vector3(healthBar.transform.localScale.x, healthBar.transform.localScale.y, scale);
            // The counter is decremented before the zero test, so a value of 40 shows the bar for
            // 40 frames.
            if ((cShowHealth -= 1) == 0 && healthBar != null) { showChildren(healthBar, false); }
        }
    }

    public virtual void selfDestruct(System.Object msg)
    {
        // With health capped at 100, subtracting 100 brings it to zero or below, so explode runs
        // unless one of addHealth's early checks returns first.
        addHealth(-100.0f);
        // netCars will self destruct for everyone else once they crash
        if (isPlayer && !string.IsNullOrEmpty(Game.multiplayerMode) && carTypeNum > 0 && (bool)GetComponent("NetCar")) { gameObject.SendMessage("netSelfDestruct", msg); }
    }

    public virtual void FixedUpdate()
    {
        // SLOWDOWN OPTIMIZATION
        if (g == null) { return; }
        if (!Camera.main) { return; }
        if (g.paused) { return; }
        // A positive z in camera space means the vehicle is in front of the camera. The Gun reads
        // isInFront and distToCam.
        if (!(Camera.main.transform.InverseTransformPoint(tf.position).z <= 0)) { isInFront = true; }
        else { isInFront = false; }
        distToCam = Vector3.Distance(tf.position, Camera.main.transform.position);
        // CARS ONLY:
        if (carTypeNum == 0) { return; }
        if (!isPlayer)
        {
            // Non-player vehicles behind the camera, or farther than Game.playerOptimizeDist,
            // switch to the proxy mesh, and non-bots also lose gravity and collisions. Coming back
            // into view turns the full mesh, collisions and gravity back on.
            if (!isInFront || !(distToCam <= Game.playerOptimizeDist))
            {
                if (!optimized)
                {
                    optimized = true;
                    showChildren(proxyVis, true);
                    showChildren(carVis, false);
                    if (!isBot)
                    {
                        // Hack for reducing log errors (panning players no longer have rigidbodies turned on)
                        rb.useGravity = false;
                        rb.detectCollisions = false;
                    }
                }
            }
            else
            {
                if (optimized)
                {
                    showChildren(proxyVis, false);
                    showChildren(carVis, true);
                    optimized = false;
                    rb.detectCollisions = true;
                    rb.useGravity = true;
                }
            }
        }
        secsSinceKilled += Time.deltaTime;

        // Velocity in the vehicle's own axes: z is forward speed and x is sideways. Throttle,
        // steering and graphics all use it.
        relativeVelocity = tf.InverseTransformDirection(rb.velocity);
        // Underwater, cars lose 7 percent and tanks 2 percent of their linear and angular velocity
        // each step.
        if (isUnderWater != 0)
        {
            if (type == "car")
            {
                // SPECIAL WATER FRICTION TESTING
                rb.velocity = rb.velocity * 0.93f;
                rb.angularVelocity = rb.angularVelocity * 0.93f;
            }
            else if (type == "tank")
            {
                rb.velocity = rb.velocity * 0.98f;
                rb.angularVelocity = rb.angularVelocity * 0.98f;
            }
        }
        // Keep track of our wake and spray
        if (!(tf.position.y >= waterY) && !CarCam.insideUnderwaterTunnel) { isOnWater++; }
        else { isOnWater = 0; }
        // A wreck's horizontal velocity decays by 4 percent per step, so it halves in about 17
        // steps.
        if (!isActive)
        {
            float lerpSpeed = rb.velocity.x * 0.96f;
            Vector3 pos;
            rb.velocity = pos = new Vector3(lerpSpeed, rb.velocity.y, rb.velocity.z);
            lerpSpeed = rb.velocity.z * 0.96f;
            Vector3 pos2;
            rb.velocity = pos2 = new Vector3(rb.velocity.x, rb.velocity.y, lerpSpeed);
        }
        else
        {
            // Boats and floating cars steer by setting yaw rate directly: the Horizontal axis
            // times handlingCoef becomes angular velocity about y.
            if (type == "boat" || isFloating)
            {
                if (cFreezeMode == 0)
                {
                    if (Input.GetKey(KeyCode.Q)) { steer = Mathf.Lerp(steer, -1, Time.deltaTime * 5); }
                    else { steer = Input.GetAxis("Horizontal"); }
                }
                // isOnWater equals 2 only on the second step in the water, so the splash plays
                // once per entry, and only when falling faster than 15.
                if (isOnWater == 2) { if (!(rb.velocity.y >= -15)) { snd.PlayOneShot(snd_Splash); UnityEngine.Object.Instantiate(fx_splash, tf.position, Quaternion.identity); } }
                float newRot = steer * handlingCoef;
                Vector3 pos;
                rb.angularVelocity = pos = new Vector3(rb.angularVelocity.x, newRot, rb.angularVelocity.z);
                float angMod = 0.8f;
                // Apply stabilization force
                float depthDiff = waterY - tf.position.y;
                // In the water, boats lose 3 percent of their speed per step and other vehicles 2
                // percent. Below the surface, an upward force of depthDiff * mass * 70 is added,
                // vertical speed is damped, and pitch and roll torques grow with depth.
                if (isOnWater != 0)
                {
                    if (type == "boat") { rb.velocity = rb.velocity * 0.97f; }
                    else { rb.velocity = rb.velocity * 0.98f; }
                    if (!(depthDiff <= 0))
                    {
                        rb.AddForce(new Vector3(0, depthDiff * (float)rb.mass * 70, 0));
                        float velLerp = rb.velocity.y * 0.93f;
                        Vector3 pos3;
                        rb.velocity = pos3 = new Vector3(rb.velocity.x, velLerp, rb.velocity.z);
                        rb.AddRelativeTorque(new Vector3(tf.forward.y * (float)rb.mass * 100 * (depthDiff + 1), 0, 0));
                        rb.AddRelativeTorque(new Vector3(0, 0, -tf.right.y * (float)rb.mass * 100 * (depthDiff + 1)));
                        // While moving forward, pitch torque is added in proportion to forward
                        // speed unless angular x is already -0.2 or lower. A roll torque then
                        // opposes turning at speed.
                        if (!(relativeVelocity.z <= 0)) { if (!(rb.angularVelocity.x <= -0.2f)) { rb.AddRelativeTorque(new Vector3(-relativeVelocity.z * (float)rb.mass * 0.1f, 0, 0)); } }
                        rb.AddRelativeTorque(new Vector3(0, 0, -relativeVelocity.z * rb.angularVelocity.y * (float)rb.mass * 0.2f));
                        if (type == "boat") { rb.angularVelocity = rb.angularVelocity * angMod; }
                        else { rb.angularVelocity = rb.angularVelocity * 0.95f; }
                    }
                }
                // Push the boat down onto the surface when slightly on the surface
                else if (type == "boat")
                {
                    // A boat just above the water has 0.1 taken off its vertical speed each step
                    // and its rotation halved, which holds it on the surface.
                    float velDown = rb.velocity.y - 0.1f;
                    Vector3 pos4;
                    rb.velocity = pos4 = new Vector3(rb.velocity.x, velDown, rb.velocity.z);
                    rb.angularVelocity = rb.angularVelocity * 0.5f;
                }
            }
            // During a frozen countdown or a camera pan, horizontal velocity is zeroed but gravity
            // still acts.
            if ((g.mode == "countdown" && !g.player.countdownFreeroamActive) || g.mode == "pan")
            {
                int velx = 0;
                Vector3 pos;
                rb.velocity = pos = new Vector3(velx, rb.velocity.y, rb.velocity.z);
                int velz = 0;
                Vector3 pos2;
                rb.velocity = pos2 = new Vector3(rb.velocity.x, rb.velocity.y, velz);
            }
            else
            {
                if (cResetToTrackLock != 0) { cResetToTrackLock--; print("cResetToTrackLock=" + cResetToTrackLock); }
                switch (type)
                {
                    case "car":
                        // If the player is not driving, slow down. This allows the car to have a more dynamic inertia
                        if (throttle == 0 && steer == 0 && wheelsOnGround > 2)
                        {
                            // With no input and more than two wheels grounded, speeds under 10 are
                            // multiplied by 0.8 + speed * 0.02 each step, so speed 5 keeps 90
                            // percent. Below 2, the car stops.
                            if (!(rb.velocity.magnitude >= 10))
                            {
                                float auxi = 0.8f + rb.velocity.magnitude * 0.02f;
                                rb.velocity = rb.velocity * auxi;
                                if (!(rb.velocity.magnitude >= 2)) { rb.velocity = rb.velocity * 0; rb.angularVelocity = rb.angularVelocity * 0.5f; }
                            }
                        }
                        // canDrive needs at least one grounded wheel. Float tires on water also
                        // count, and they mark the car as floating.
                        canDrive = false;
                        canSteer = true;
                        isFloating = false;
                        wheelsOnGround = 0;
                        Wheel[] carWheels = wheels;
                        int carWheelCount = carWheels.Length;
                        for (int i = 0; i < carWheelCount; i++)
                        {
                            Wheel wheel = carWheels[i];
                            if (wheel.collider.isGrounded) { canDrive = true; wheelsOnGround++; }
                        }
                        if (hasFloatTires && isOnWater != 0) { canDrive = true; isFloating = true; }
                        break;
                    case "boat":
                        // On water, boats report 4 grounded wheels so ApplyThrottle gives full
                        // force. Turbo lets them drive even out of the water.
                        if (isOnWater > 0) { wheelsOnGround = 4; } else { wheelsOnGround = 0; }
                        canDrive = !(isOnWater == 0);
                        canSteer = true;
                        if (turboActive) { canDrive = true; }
                        break;
                    case "jet":
                        canDrive = true;
                        canSteer = true;
                        // Jets lose 70 percent of their rotation per step and get a small downward
                        // pull of 3 * mass.
                        rb.angularVelocity = rb.angularVelocity * 0.3f;
                        rb.AddForce(Vector3.down * (float)rb.mass * 3);
                        if (isPlayer)
                        {
                            // The player's jet turns toward a point 1000 units along the mouse ray
                            // and 80 units up, at a Slerp rate of 2 per second. It banks by 0.2
                            // degrees per pixel from the screen centre, clamped to 75 either way,
                            // so 200 pixels to the right gives -40.
                            Vector3 clampedMousePos = Input.mousePosition;
                            clampedMousePos.x = Mathf.Clamp(clampedMousePos.x, 0.0f, (float)Screen.width);
                            clampedMousePos.y = Mathf.Clamp(clampedMousePos.y, 0.0f, (float)Screen.height);
                            float pLookSpeed = 2;
                            Vector3 lookPos = new Vector3();
                            lookPos = Camera.main.ScreenPointToRay(clampedMousePos).GetPoint(1000.0f) + new Vector3(0, 80, 0);
                            // Bank LR effect
                            Quaternion targetRot = Quaternion.LookRotation(lookPos - tf.position);
                            float banktarget = -(clampedMousePos.x - Screen.width / 2) * 0.2f;
                            banktarget = Mathf.Clamp(banktarget, -75.0f, 75.0f);
                            Vector3 targetEuler = targetRot.eulerAngles;
                            targetEuler.z = banktarget;
                            targetRot.eulerAngles = targetEuler;
                            tf.rotation = Quaternion.Slerp(tf.rotation, targetRot, pLookSpeed * Time.deltaTime);
                            // While the gun is panning, the rotation quaternion's x component is
                            // clamped to the range -0.3 to 0.2.
                            if (gun.isPanning)
                            {
                                float vx = Mathf.Clamp(tf.rotation.x, -0.3f, 0.2f);
                                Quaternion clampedRot = tf.rotation;
                                clampedRot.x = vx;
                                tf.rotation = clampedRot;
                            }
                        }
                        break;
                }
                // Engine power is updated on every step from the current throttle, before the
                // isInCar check below may zero it.
                CalculateEnginePower(relativeVelocity);
                if (!isInCar)
                {
                    canDrive = false;
                    canSteer = false;
                    throttle = 0;
                    steer = 0;
                    rb.velocity = rb.velocity * 0.98f;
                }
                else
                {
                    ApplyThrottle(canDrive, relativeVelocity);
                    if (type == "car" || type == "tank" || type == "jet")
                    {
                        ApplySteering(canSteer, relativeVelocity);
                        // With at least two wheels grounded, velocity loses 2 percent per step, or
                        // 1.5 percent under handbrake.
                        if (wheelsOnGround > 1) { if (!handbrake) { rb.velocity = rb.velocity * 0.98f; } else { rb.velocity = rb.velocity * 0.985f; } }
                    }
                }
                // The suicide timer counts down in seconds and takes one health per step while
                // health is above 2. When it drops below zero, the vehicle self-destructs.
                if (isPlayer && !(cCommitingSuicide <= 0))
                {
                    cCommitingSuicide -= Time.deltaTime;
                    if (!(health <= 2)) { addHealth(-1); }
                    if (!(cCommitingSuicide >= 0)) { selfDestruct("Commited Suicide!"); cCommitingSuicide = 0; }
                }
                if (cJumpLock != 0) { cJumpLock--; }
                // Any angular speed above maxAngVel is halved in a single step.
                if (!(rb.angularVelocity.magnitude <= maxAngVel)) { rb.angularVelocity = rb.angularVelocity * 0.5f; }
            }
        }
    }

    public virtual void jump()
    {
        // Blocks jumping for 50 physics steps, adds pJumpForce to vertical velocity and cuts car
        // spin to 20 percent. For boats, upward speed after a jump is capped at pJumpForce.
        cJumpLock = 50;
        snd.PlayOneShot(snd_Jump, 0.4f);
        float yvel = rb.velocity.y + pJumpForce;
        Vector3 pos;
        rb.velocity = pos = new Vector3(rb.velocity.x, yvel, rb.velocity.z);
        if (type == "car") { rb.angularVelocity = rb.angularVelocity * 0.2f; }
        else if (type == "boat") { if (!(rb.velocity.y <= pJumpForce)) { float j; Vector3 vel; rb.velocity = vel = new Vector3(rb.velocity.x, j = pJumpForce, rb.velocity.z); } }
    }

    public virtual void CheckHandbrake()
    {
        // Work out the handbrake parameters on a per-state basis
        if (Input.GetKey("x") || Input.GetKey("s") || cFreezeMode != 0)
        {
            // Only the switch into braking does work. It records the start time, scales
            // dragMultiplier.x by handbrakeXDragFactor, lights the tail lights, and sets sideways
            // stiffness to 0.5 on every wheel.
            if (!handbrake)
            {
                handbrake = true;
                handbrakeTime = Time.time;
                dragMultiplier.x = initialDragMultiplierX * handbrakeXDragFactor;
                if (TailLightL != null) { TailLightL.enabled = true; TailLightR.enabled = true; }
                wfc.stiffness = 0.5f;
                // Lock the brakes up:
                if (!Input.GetKey("x") && (bool)rb) { rb.velocity = rb.velocity * 0.98f; }

                Wheel[] brakeWheels = wheels;
                int brakeWheelCount = brakeWheels.Length;
                for (int i = 0; i < brakeWheelCount; i++)
                {
                    Wheel wheel = brakeWheels[i];
                    wheel.collider.sidewaysFriction = wfc;
                }
            }
        }
        else
        {
            // On release, StopHandbraking restores the drag over the time the handbrake was held,
            // at most 5 seconds, and every wheel gets the configured stiffness back.
            if (handbrake)
            {
                handbrake = false;
                if (TailLightL != null) { TailLightL.enabled = false; TailLightR.enabled = false; }
                StartCoroutine(StopHandbraking(Mathf.Min(5, Time.time - handbrakeTime)));
                wfc.stiffness = stiffness;
                Wheel[] releaseWheels = wheels;
                int releaseWheelCount = releaseWheels.Length;
                for (int i = 0; i < releaseWheelCount; i++) { Wheel wheel = releaseWheels[i]; wheel.collider.sidewaysFriction = wfc; }
            }
        }
    }

    public virtual IEnumerator StopHandbraking(float seconds)
    {
        // Restores dragMultiplier.x linearly over the given seconds. With initial 2, factor 0.5
        // and a 2-second hold, x climbs from 1 by 0.5 per second. The loop also ends if the
        // handbrake is pressed again, and afterwards x is set to initialDragMultiplierX.
        float diff = initialDragMultiplierX - dragMultiplier.x;
        handbrakeTimer = 1f;
        while (!(dragMultiplier.x >= initialDragMultiplierX) && !handbrake)
        {
            dragMultiplier.x = dragMultiplier.x + diff * (Time.deltaTime / seconds);
            handbrakeTimer -= Time.deltaTime / seconds;
            yield return null;
        }
        dragMultiplier.x = initialDragMultiplierX;
        handbrakeTimer = 0;
    }

    public virtual void FlipCar()
    {
        // LookRotation with the default up vector removes roll. The car is then lifted 0.5 units
        // (2.5 for tanks), and engine power drops to zero.
        tf.rotation = Quaternion.LookRotation(tf.forward);
        tf.position = tf.position + Vector3.up * 0.5f;
        if (type == "tank") { tf.position = tf.position + Vector3.up * 2; }
        rb.angularVelocity = rb.angularVelocity * 0.8f;
        resetTimer = 0;
        currentEnginePower = 0;
    }

    public virtual void UpdateWheelGraphics(Vector3 relativeVelocity)
    {
        // The wheelCount field indexes the wheel being drawn. For tanks the method returns after
        // the first two wheels.
        wheelCount = -1;
        Wheel[] allWheels = wheels;
        int allWheelCount = allWheels.Length;
        for (int i = 0; i < allWheelCount; i++)
        {
            Wheel w = allWheels[i];
            wheelCount += 1;
            if (type == "tank" && !(wheelCount <= 1)) { return; }
            WheelCollider wheelCol = w.collider;
            WheelHit hit;
            Vector3 graphicPos;
            // A grounded wheel's graphic sits wheelRadius above the contact point along the
            // collider's up axis. The contact point's velocity, in the graphic's axes, drives tire
            // spin and skid detection.
            if (wheelCol.GetGroundHit(out hit))
            {
                if (type != "tank")
                {
                    graphicPos = wheelCol.transform.up * (wheelRadius + wheelCol.transform.InverseTransformPoint(hit.point).y);
                    w.wheelGraphic.localPosition = graphicPos;
                }
                w.wheelVelo = rb.GetPointVelocity(hit.point);
                w.groundSpeed = w.wheelGraphic.InverseTransformDirection(w.wheelVelo);
                // Skid effects run only for cars that have skid marks and are within 300 units of
                // the camera.
                if ((bool)skidmarks && !(distToCam >= 300))
                {
                    int wi = (int)wheelCount;
                    // Skid work is batched: while a mark is in progress, a wheel gathers time
                    // until it reaches 0.02 seconds, and dt then covers that whole batch.
                    if (!(skidmarkTime[wi] >= 0.02f) && w.lastSkidmark != -1) { skidmarkTime[wi] = skidmarkTime[wi] + Time.deltaTime; }
                    else
                    {
                        float dt = skidmarkTime[wi] != 0 ? skidmarkTime[wi] : Time.deltaTime;
                        skidmarkTime[wi] = 0;
                        // A handbraking drive wheel adds 30 percent of its speed as skid strength.
                        // skidGroundSpeed is the sideways speed beyond skidThresh, so with
                        // skidThresh 20, a sideways speed of 28 gives 8.
                        float handbrakeSkidding = !(handbrake && w.driveWheel) ? 0 : w.wheelVelo.magnitude * 0.3f;
                        float skidGroundSpeed = Mathf.Abs(w.groundSpeed.x) - skidThresh;
                        Vector3 staticVel = tf.TransformDirection(skidSmoke.localVelocity) + skidSmoke.worldVelocity;
                        // Smoke puffs need throttle and thin out with speed: at wheel speed 25 the
                        // modulus is 3, so a puff is emitted every third frame.
                        if (throttle != 0 && g.cframe % (1 + Mathf.FloorToInt(w.wheelVelo.magnitude * 0.1f)) == 0)
                        {
                            skidSmoke.Emit(hit.point + new Vector3(UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(-0.1f, 0.1f)), staticVel + w.wheelVelo * 0.05f, UnityEngine.Random.Range(skidSmoke.minSize, skidSmoke.maxSize) * Mathf.Clamp(skidGroundSpeed * 0.1f, 0.5f, 1), UnityEngine.Random.Range(skidSmoke.minEnergy, skidSmoke.maxEnergy), Color.white);
                        }
                        // A skid starts when sideways speed exceeds skidThresh, or when handbrake
                        // skidding exceeds a third of skidThresh.
                        if (skidGroundSpeed > 0 || !(handbrakeSkidding <= skidThresh / 3))
                        {
                            if (w.lastSkidmark != -1)
                            {
                                float emission = UnityEngine.Random.Range(skidSmoke.minEmission, skidSmoke.maxEmission);
                                // Particles are spread along the line from the last emit position
                                // to the contact point, one for each emission-rate step since
                                // lastEmitTime.
                                float lastParticleCount = w.lastEmitTime * emission;
                                float currentParticleCount = Time.time * emission;
                                int noOfParticles = Mathf.CeilToInt(currentParticleCount) - Mathf.CeilToInt(lastParticleCount);
                                int lastParticle = Mathf.CeilToInt(lastParticleCount);
                                for (int p = 0; p <= noOfParticles; p++)
                                {
                                    float particleTime = Mathf.InverseLerp(lastParticleCount, currentParticleCount, (float)(lastParticle + p));
                                    skidSmoke.Emit(Vector3.Lerp(w.lastEmitPosition, hit.point, particleTime) + new Vector3(UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(-0.1f, 0.1f)), staticVel + w.wheelVelo * 0.05f, UnityEngine.Random.Range(skidSmoke.minSize, skidSmoke.maxSize) * Mathf.Clamp(skidGroundSpeed * 0.1f, 0.5f, 1), UnityEngine.Random.Range(skidSmoke.minEnergy, skidSmoke.maxEnergy), Color.white);
                                }
                            }
                            else
                            {
                                skidSmoke.Emit(hit.point + new Vector3(UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(-0.1f, 0.1f)), staticVel + w.wheelVelo * 0.05f, UnityEngine.Random.Range(skidSmoke.minSize, skidSmoke.maxSize) * Mathf.Clamp(skidGroundSpeed * 0.1f, 0.5f, 1), UnityEngine.Random.Range(skidSmoke.minEnergy, skidSmoke.maxEnergy), Color.white);
                            }
                            // Marks and skid sound need sideways slip beyond skidmarksThresh. A
                            // new segment is added only after the wheel has moved minDistance, and
                            // its strength is scaled by contact force over spring strength,
                            // clamped to 1.
                            if (!(skidGroundSpeed <= skidmarksThresh))
                            {
                                if (isPlayer) { sound.Skid(Mathf.Clamp01(skidGroundSpeed * 0.05f)); }
                                if (!optimized && !(Vector3.Distance(hit.point, w.lastEmitPosition) <= skidmarks.minDistance))
                                {
                                    w.lastEmitPosition = hit.point;
                                    w.lastEmitTime = Time.time;
                                    w.lastSkidmark = skidmarks.AddSkidMark(hit.point + rb.velocity * dt, hit.normal, (skidGroundSpeed * 0.1f + handbrakeSkidding) * Mathf.Clamp01(hit.force / wheelCol.suspensionSpring.spring), w.lastSkidmark, skidmarkWidth);
                                }
                            }
                        }
                        else { w.lastSkidmark = -1; }
                    }
                }
            }
            else
            {
                // Airborne wheels ease toward half the suspension travel below the collider. Steer
                // wheels lose 10 percent of their spin speed per frame and drive wheels lose more
                // as throttle rises; the skid chain also breaks.
                if (type != "tank")
                {
                    graphicPos = wheelCol.transform.position + -wheelCol.transform.up * suspensionRange * 0.5f;
                    w.wheelGraphic.position = Vector3.Lerp(w.wheelGraphic.position, graphicPos, Time.deltaTime * wheelGraphicPosLerpCoef);
                }
                if (w.steerWheel) { w.wheelVelo = w.wheelVelo * 0.9f; }
                else { w.wheelVelo = w.wheelVelo * (0.9f * (1 - throttle)); }
                if ((bool)skidmarks) { w.lastSkidmark = -1; }
            }
            // Floating cars spin their tires at the body's speed.
            if (isFloating) { w.groundSpeed.z = relativeVelocity.magnitude; }
            // Steer wheels turn their column by steer * maximumTurn degrees. Tires spin at ground
            // speed over radius, converted to degrees: 10 units per second on a 0.4 radius is 25
            // radians, about 1432 degrees per second. Handbraking stops drive wheels from
            // spinning.
            if (w.steerWheel)
            {
                Vector3 steerAngles = w.wheelGraphic.parent.localEulerAngles;
                steerAngles.y = steer * maximumTurn;
                w.wheelGraphic.parent.localEulerAngles = steerAngles;
                w.tireGraphic.Rotate(Vector3.right * (w.groundSpeed.z / wheelRadius) * Time.deltaTime * 57.29578f);
            }
            else if (!handbrake && w.driveWheel)
            {
                w.tireGraphic.Rotate(Vector3.right * (w.groundSpeed.z / wheelRadius) * Time.deltaTime * 57.29578f);
            }
        }
    }

    public virtual void UpdateBoatGraphics(Vector3 relativeVelocity)
    {
        // A wake segment is dropped each time the vehicle moves 4 to 6 units on the water. It sits
        // 0.2 above the water, with the x and z parts of its rotation zeroed.
        if (isOnWater != 0 && !(Vector3.Distance(prevWakeSegPos, tf.position) <= 3 + UnityEngine.Random.Range(1f, 3f)))
        {
            WakeSeg seg = (WakeSeg)UnityEngine.Object.Instantiate(wakeSeg, tf.position, tf.rotation);
            seg.setParent(this);
            Vector3 segPos = seg.transform.position;
            segPos.y = g.water.transform.position.y + 0.2f;
            seg.transform.position = segPos;
            Quaternion segRot = seg.transform.localRotation;
            segRot.x = 0;
            seg.transform.localRotation = segRot;
            segRot = seg.transform.localRotation;
            segRot.z = 0;
            seg.transform.localRotation = segRot;
            prevWakeSegPos = tf.position;
        }
        Vector3 localVel = tf.InverseTransformDirection(rb.velocity) * 0.9f;

        // Right spray
        float sprayX = Mathf.Abs(localVel.z) * 0.1f + localVel.x * 1.2f;
        // The right spray's sideways speed is 10 percent of forward speed plus 1.2 times sideways
        // velocity, both scaled by 0.9, clamped to 0 to 100. Forward 20 with no sliding gives 1.8.
        // It also falls with sideways speed and trails at half the forward speed.
        ParticleEmitter sprayR = wakeSprayR.particleEmitter;
        Vector3 emitterVel = sprayR.localVelocity;
        emitterVel.x = Mathf.Clamp(sprayX, 0, 100);
        sprayR.localVelocity = emitterVel;
        emitterVel = sprayR.worldVelocity;
        emitterVel.y = -Mathf.Abs(localVel.x) * 0.2f;
        sprayR.worldVelocity = emitterVel;
        emitterVel = sprayR.localVelocity;
        emitterVel.z = localVel.z * 0.5f;
        sprayR.localVelocity = emitterVel;
        // Out of the water, spray sizes shrink 2 percent per frame. On the water, minSize is 0.025
        // * speed, so speed 40 gives sizes 1 to 2. The emitter sits 0.3 * maxSize to the side,
        // plus 3 for float tires.
        if (isOnWater == 0)
        {
            sprayR.minSize = sprayR.minSize * 0.98f;
            sprayR.maxSize = sprayR.maxSize * 0.98f;
        }
        else
        {
            sprayR.minSize = rb.velocity.magnitude * 0.025f;
            sprayR.maxSize = sprayR.minSize * 2;
        }
        Vector3 sprayPos = wakeSprayR.transform.localPosition;
        sprayPos.x = sprayR.maxSize * 0.3f;
        wakeSprayR.transform.localPosition = sprayPos;
        if (hasFloatTires)
        {
            sprayPos = wakeSprayR.transform.localPosition;
            sprayPos.x = wakeSprayR.transform.localPosition.x + 3;
            wakeSprayR.transform.localPosition = sprayPos;
        }
        // The optional back spray copies the matching side's velocity, size and x offset.
        if ((bool)wakeSprayRB)
        {
            ParticleEmitter sprayRB = wakeSprayRB.particleEmitter;
            sprayRB.localVelocity = sprayR.localVelocity;
            emitterVel = sprayRB.worldVelocity;
            emitterVel.y = sprayR.worldVelocity.y;
            sprayRB.worldVelocity = emitterVel;
            sprayRB.minSize = sprayR.minSize;
            sprayRB.maxSize = sprayR.maxSize;
            sprayPos = wakeSprayRB.transform.localPosition;
            sprayPos.x = wakeSprayR.transform.localPosition.x;
            wakeSprayRB.transform.localPosition = sprayPos;
        }

        // Left spray
        sprayX = -(Mathf.Abs(localVel.z) * 0.1f) + localVel.x * 1.2f;
        // The left spray mirrors the right one, with the clamp on the negative side.
        ParticleEmitter sprayL = wakeSprayL.particleEmitter;
        emitterVel = sprayL.localVelocity;
        emitterVel.x = Mathf.Clamp(sprayX, -100, 0);
        sprayL.localVelocity = emitterVel;
        emitterVel = sprayL.worldVelocity;
        emitterVel.y = -Mathf.Abs(localVel.x) * 0.2f;
        sprayL.worldVelocity = emitterVel;
        emitterVel = sprayL.localVelocity;
        emitterVel.z = localVel.z * 0.5f;
        sprayL.localVelocity = emitterVel;
        if (isOnWater == 0)
        {
            sprayL.minSize = sprayL.minSize * 0.98f;
            sprayL.maxSize = sprayL.maxSize * 0.98f;
        }
        else
        {
            sprayL.minSize = rb.velocity.magnitude * 0.025f;
            sprayL.maxSize = sprayL.minSize * 2;
        }
        sprayPos = wakeSprayL.transform.localPosition;
        sprayPos.x = -sprayL.maxSize * 0.3f;
        wakeSprayL.transform.localPosition = sprayPos;
        if (hasFloatTires)
        {
            sprayPos = wakeSprayL.transform.localPosition;
            sprayPos.x = wakeSprayL.transform.localPosition.x - 3;
            wakeSprayL.transform.localPosition = sprayPos;
        }
        if ((bool)wakeSprayLB)
        {
            ParticleEmitter sprayLB = wakeSprayLB.particleEmitter;
            sprayLB.localVelocity = sprayL.localVelocity;
            emitterVel = sprayLB.worldVelocity;
            emitterVel.y = sprayL.worldVelocity.y;
            sprayLB.worldVelocity = emitterVel;
            sprayLB.minSize = sprayL.minSize;
            sprayLB.maxSize = sprayL.maxSize;
            sprayPos = wakeSprayLB.transform.localPosition;
            sprayPos.x = wakeSprayL.transform.localPosition.x;
            wakeSprayLB.transform.localPosition = sprayPos;
        }
    }

    public virtual void CalculateEnginePower(Vector3 relativeVelocity)
    {
        // Power falls by 200 per second with no throttle, and by 300 per second when throttle
        // opposes motion. Otherwise it rises by 200 per second times EvaluateNormPower of current
        // power over half the last gear's limit.
        if (throttle == 0) { currentEnginePower -= Time.deltaTime * 200; }
        else if (HaveTheSameSign(relativeVelocity.z, throttle))
        {
            float normPower = currentEnginePower / engineForceValues[engineForceValues.Length - 1] * 2;
            currentEnginePower += Time.deltaTime * 200 * EvaluateNormPower(normPower);
        }
        else { currentEnginePower -= Time.deltaTime * 300; }
        // Power is clamped between the previous and current gear limits. In gear 0 the range is 0
        // to engineForceValues[0], about 1180 for topSpeed 120.
        if (currentGear == 0) { currentEnginePower = Mathf.Clamp(currentEnginePower, 0, engineForceValues[0]); }
        else { currentEnginePower = Mathf.Clamp(currentEnginePower, engineForceValues[currentGear - 1], engineForceValues[currentGear]); }
    }

    public virtual IEnumerator grabFlag(Flag flag)
    {
        // Polls every 0.2 seconds until battle mode. A flag already on a base is ignored, and a
        // vehicle that already carries a flag grabs nothing.
        while (g.mode != "battle") { print("IGNORING grabFlag() until mode==battle"); yield return new WaitForSeconds(0.2f); }
        if (flag.attachedToBase) { yield break; }

        // if i don't have a flag attached to me, grab a flag and carry it back to my base:
        if (!(bool)flagAttached)
        {
            print(RuntimeServices.op_Addition("i have no flag attached, therefore i am grabbing ", enemyTeamName));
            // The flag is attached to g.player, and flagGrab is then sent to this object.
            flag.attachTo(g.player);
            flagAttached = flag;
            gameObject.SendMessage("flagGrab");
        }
    }

    public virtual IEnumerator captureFlag(GameObject @base)
    {
        while (g.mode != "battle") { yield return new WaitForSeconds(0.2f); }
        // if i have a flag attached to me, bring it back to my base to get a point for my team:
        if ((bool)flagAttached)
        {
            print(RuntimeServices.op_Addition(RuntimeServices.op_Addition(teamName, " i do have a flag attached, therefore i am claiming "), enemyTeamName));
            // The carried flag is handed to the touched base, the vehicle lets go of it, and
            // flagWon is sent.
            flagAttached.attachTo(@base);
            flagAttached = null;
            gameObject.SendMessage("flagWon");
        }
    }

    public virtual void newLap()
    {
        // The progress counters reset for the new lap. Passing totalLaps finishes the player's
        // race, or marks an AI vehicle finished and sends rankWonBot once for race bots.
        pCurLap++;
        pcPathsMetCurLap = 0;
        pCurPathNum = 0;
        print(RuntimeServices.op_Addition(RuntimeServices.op_Addition(gameObject, ": newLap: "), pCurLap));
        if (isPlayer) { if (pCurLap > g.totalLaps) { finishLine(); } }
        else if (pCurLap > g.totalLaps)
        {
            if (isRaceBot && !enemyIsFinished) { gameObject.SendMessage("rankWonBot", nameID); }
            enemyIsFinished = true;
        }
    }

    public virtual void finishLine()
    {
        print("finishLine()");
        // Freezes the vehicle with a large counter and starts Game's finish-mode coroutine.
        cFreezeMode = 999999;
        StartCoroutine(g.setMode("finish"));
    }

    public virtual void updatePathPos()
    {
        if (Game.paths == null) { return; }
        UnityScript.Lang.Array points = Game.paths.points;
        // getPathNum moves at most one point per call. When the index changes, the goal is set
        // five points past the previous index; it wraps in multi-lap races and is clamped to the
        // last point otherwise. With 40 points and index 37, the goal is 2 or 39.
        int num = getPathNum();
        if (pCurPathNum != num)
        {
            pGoalPathNum = pCurPathNum + 5;
            if (pGoalPathNum >= points.length) { if (g.totalLaps > 1) { pGoalPathNum -= points.length; } else { pGoalPathNum = points.length - 1; } }  // race mode
            // Only forward steps count toward pcPathsMetCurLap, which the finish trigger checks.
            if (num > pCurPathNum) { pcPathsMetCurLap++; }
        }
        pCurPathNum = num;
    }

    public virtual int getPathNum()
    {
        if (dbMode) { return 0; }
        int num = pCurPathNum;
        // Steps forward if the next point is nearer than the current one, otherwise back if the
        // previous one is nearer. At index 0 the backward distance is 999999. At the last point,
        // multi-lap races wrap to 0.
        if (num + 1 < Game.paths.points.length)
        {
            float dist1 = Vector3.Distance(tf.position, ((Point)Game.paths.points[num]).position);
            float dist2 = Vector3.Distance(tf.position, ((Point)Game.paths.points[num + 1]).position);
            int distBack;
            distBack = default(int);
            if (num >= 1) { distBack = (int)Vector3.Distance(tf.position, ((Point)Game.paths.points[num - 1]).position); } else { distBack = 999999; }
            if (!(dist1 <= dist2)) { num++; }
            else if (!(dist1 <= distBack)) { num--; if (num < 0) { num = 0; } }
        }
        else if (g.totalLaps > 1) { print("NEW LAP!"); num = 0; }
        return num;
    }

    public virtual void assignLevel(int xp)
    {
        curXP = xp;
        curLevel = Game.calcLevel(xp);
    }
    public virtual void assignUpgrades(int[] upgrades)
    {
        if (uAssigned) { print("WARNING: uAssigned!!!"); }
        else
        {
            uAssigned = true;
            // Each entry is an upgrade level. Speed adds 6 top speed per level and rebuilds the
            // gears, and gun upgrades go to the Gun. Shield lowers armorCoef by 0.035 per level
            // with a floor of 0.5, so 15 levels would give 0.475, clamped to 0.5. Shield recharge
            // adds 0.5 regeneration per level, turbo adds 0.065 to turboThrottleCoef, and turbo
            // recharge adds 2 per second.
            if (upgrades[Game.kSpeed] > 0) { assignTopSpeed(topSpeed + upgrades[Game.kSpeed] * 6); }
            if (upgrades[Game.kGunDamage] > 0) { gun.assignGunDamageUpgrade(upgrades[Game.kGunDamage]); }
            if (upgrades[Game.kGunRecharge] > 0) { gun.assignGunRechargeUpgrade(upgrades[Game.kGunRecharge]); }
            if (upgrades[Game.kShield] > 0)
            {
                armorCoef -= 0.035f * upgrades[Game.kShield];
                if (!(armorCoef >= 0.5f)) { print("WARNING:  armorCoef<0.5  ABORT!!"); armorCoef = 0.5f; }
            }
            if (upgrades[Game.kShieldRecharge] > 0) { healthRegenRate += upgrades[Game.kShieldRecharge] * 0.5f; }
            if (upgrades[Game.kTurbo] > 0) { turboThrottleCoef += upgrades[Game.kTurbo] * 0.065f; }
            if (upgrades[Game.kTurboRecharge] > 0) { turboJuiceRechargeRate += upgrades[Game.kTurboRecharge] * 2; }
        }
    }

    public virtual void ApplyThrottle(bool canDrive, Vector3 relativeVelocity)
    {
        float fwd = 0;
        float rolling = 0;
        if (canDrive)
        {
            // Throttle in the direction of travel pushes with currentEnginePower * mass, or 60
            // percent of that under handbrake. Throttle against travel gives a fixed braking force
            // of engineForceValues[0] * mass.
            if (HaveTheSameSign(relativeVelocity.z, throttle))
            {
                fwd = Mathf.Sign(throttle) * currentEnginePower * rb.mass;
                if (handbrake) { fwd *= handBrakeForwardThrottleCoef; }
            }
            else { rolling = Mathf.Sign(throttle) * engineForceValues[0] * rb.mass; }
            // Turbo multiplies only the engine part, and boats out of the water get 20 percent of
            // it.
            if (turboActive) { fwd *= turboThrottleCoef; if (type == "boat" && isOnWater == 0) { fwd *= 0.2f; } }
            if (throttle != 0)
            {
                Vector3 forceToAdd = tf.forward * Time.deltaTime * (fwd * throttleCoef + rolling);
                // The force depends on grounded wheels: 3 gives 5 / 4 = 1.25 times, 2 gives 5 / 3
                // * 0.2, about 0.33, 1 gives 0.5 and 0 gives 1.0. Four or more leave the force
                // unchanged.
                if (wheelsOnGround < 4)
                {
                    forceToAdd = forceToAdd * 5 / (wheelsOnGround + 1);
                    if (wheelsOnGround <= 2) { forceToAdd *= 0.2f; }
                }
                rb.AddForce(forceToAdd);
            }
        }
    }

    public virtual void ApplySteering(bool canSteer, Vector3 relativeVelocity)
    {
        if (isPlayer)
        {
            if (cFreezeMode != 0) { steer = 0; }
            else if (Input.GetKey(KeyCode.Q)) { steer = Mathf.Lerp(steer, -1, Time.deltaTime * 5); }
            else { steer = Input.GetAxis("Horizontal"); }
        }
        // Tanks reverse their steering when backing up.
        if (type == "tank") { if (!(throttle >= 0)) { steer = -steer; } }
        // The y parts of the forward and right vectors measure pitch and roll for the upright
        // torque. coef is 1.2 while one to three wheels touch, and 0.24 otherwise.
        float yawTorque = tf.forward.y;
        float rollTorque = -tf.right.y;
        float coef = 1.2f;
        if (!(wheelsOnGround > 0 && wheelsOnGround < 4)) { coef *= 0.2f; }
        rb.AddRelativeTorque(new Vector3(yawTorque * (float)rb.mass * pUprightSpringCoef * coef, 0, rollTorque * (float)rb.mass * pUprightSpringCoef * coef));
        if (type != "tank")
        {
            // Steering flips when throttle opposes the direction of travel, so reversing steers
            // the other way.
            if (!(relativeVelocity.z >= 0) && throttle > 0 || !(relativeVelocity.z <= 0) && !(throttle >= 0)) { steer = -steer; }
        }
        // driftRad is the pivot distance, 3 / sin(90 - steer * 30 degrees): 3 when going straight
        // and about 3.46 at full lock.
        float driftRad = 3 / Mathf.Sin((float)((90 - steer * 30) * 0.017453292f));
        float turnSpeedMod = EvaluateSpeedToTurn(rb.velocity.magnitude);
        // Turn rate is (forward speed + 2) / driftRad radians per second, clamped to a tenth of
        // EvaluateSpeedToTurn. At forward speed 20, full lock and topSpeed 120, 22 / 3.46 is about
        // 6.4, which is clamped to 1.33.
        float turnSpeed = Mathf.Clamp((relativeVelocity.z + 2) / driftRad, -turnSpeedMod / 10, turnSpeedMod / 10);
        turnSpeed *= handlingCoef;
        if (wheelsOnGround == 0) { turnSpeed = Mathf.Abs(turnSpeed); }
        // Tanks pivot at 100 * handlingCoef degrees per second, cut by 5 percent for each wheel
        // short of 7, so 4 grounded wheels give 85. Other vehicles rotate about a point driftRad
        // to the side, at 40 percent of the rate when airborne.
        if (type == "tank") { turnSpeed = 100 * handlingCoef; turnSpeed *= 1 - (7 - wheelsOnGround) * 0.05f; tf.RotateAround(tf.position + tf.right * steer, tf.up, turnSpeed * Time.deltaTime * steer); }
        else { if (wheelsOnGround == 0) { turnSpeed *= 0.4f; } tf.RotateAround(tf.position + tf.right * driftRad * steer, tf.up, turnSpeed * 57.29578f * Time.deltaTime * steer); }
    }
    /// <summary>
    /// Mathf.Sign returns 1 for zero, so a stopped vehicle counts as moving forward.
    /// </summary>
    public virtual bool HaveTheSameSign(float first, float second) => Mathf.Sign(first) == Mathf.Sign(second);

    public virtual float EvaluateSpeedToTurn(float speed)
    {
        float b;
        // Above half of topSpeed the result is minimumTurn. Below that it blends linearly up to
        // maximumTurn at rest, so topSpeed 120 at speed 30 gives 10 + 0.5 * 5 = 12.5.
        if (!(speed <= topSpeed / 2)) { b = (float)minimumTurn; }
        else
        {
            float timeSpeedRatio = (float)(1 - speed / (topSpeed / 2));
            b = minimumTurn + timeSpeedRatio * (float)(maximumTurn - minimumTurn);
        }
        return b;
    }

    /// <summary>
    /// Gain for building up power: 10 at zero, falling to 1 at normPower 1 and to 0.1 at 2, so
    /// power climbs fast at first and slowly near the top.
    /// </summary>
    public virtual float EvaluateNormPower(float normPower) => normPower >= 1 ? (float)(1.9 - normPower * 0.9) : (float)(10 - normPower * 9);
    public virtual float GetGearState()
    {
        Vector3 localVelo = tf.InverseTransformDirection(rb.velocity);
        float differenceSpeed = currentGear != 0 ? gearSpeeds[currentGear - 1] : 0;
        return (localVelo.z - differenceSpeed) / gearSpeeds[(int)(currentGear - differenceSpeed)] * (1 - currentGear * 0.1f) + currentGear * 0.1f;
    }

    public virtual void startFreezeMode()
    {
        // Turn on tail lights
        if (TailLightL != null) { TailLightL.enabled = true; TailLightR.enabled = true; }
        // Cutting an active boost plays the powerdown sound and hides the turbo dust. All input is
        // then zeroed and the counter set high until stopFreezeMode clears it.
        if (turboActive)    // if we are in GO!
        {
            sndBoost.Stop();
            sndBoost.PlayOneShot(snd_ThrustPowerdown);
            if (pressingTurbo) { sndBoost.Stop(); sndBoost.PlayOneShot(snd_ThrustPowerdown); }
            if (TurboDust != null) { showChildren(TurboDust, false); }
            turboActive = false;
        }
        pressingTurbo = false;
        throttle = 0;
        steer = 0;
        cFreezeMode = 999999;
    }

    public virtual void stopFreezeMode()
    {
        cFreezeMode = 0;
        if (TailLightL != null) { TailLightL.enabled = false; TailLightR.enabled = false; }
    }

    public virtual void OnTriggerEnter(Collider col)
    {
        // The debug flag dbFinish marks every path point as met, so the next finish-line crossing
        // counts as a lap.
        if (g.dbFinish) { pcPathsMetCurLap = 999; }  // Debug
        // 1.  RESET checking
        if (isPlayer)
        {
            if (countdownFreeroamActive) { return; }
            // A ResetCube destroys the player outright and shows a WRONG WAY message unless that
            // message is already showing. Free roam during countdown skips this check.
            if (((UnityEngine.Object)col).name == "ResetCube")
            {
                string wrongDirectionMsg = "WRONG WAY!";
                if (g.lastInformMsg != wrongDirectionMsg) { StartCoroutine(g.inform(wrongDirectionMsg, 0.5f, Color.red)); }
                addHealth(-100);
            }
        }
        // 2.  FINISH / PATH checking
        if (((UnityEngine.Object)col).name == "FinishBox")  // If we hit the finish line (never included in paths!)
        {
            // A lap counts only after more than half the path points were met this lap.
            if (g.totalLaps > 1)
            {
                if (pcPathsMetCurLap > Game.paths.points.length / 2)
                {
                    newLap();
                }
                if (isPlayer) { g.setLap(pCurLap); }
            }
            else
            {
                // Single-lap races finish the player only in race mode. AI vehicles send
                // rankWonBot once and stop.
                if (isPlayer)
                {
                    if (g.mode == "race") { finishLine(); }
                }
                else
                {
                    if (isRaceBot && !enemyIsFinished) { print("nameID=" + nameID); gameObject.SendMessage("rankWonBot", nameID); }
                    enemyIsFinished = true;
                }
            }
        }
        // 3. Second Wind FLAG TAKEN / CLAIM FLAG
        if (Game.multiplayerMode == "arena" && isPlayer && isActive && type != "jet")
        {
            // Arena players outside jets grab the enemy flag by touching the object named flag-
            // plus the enemy team. They score by touching baseTrig- plus their own team, whose
            // parent is the base.
            if (((UnityEngine.Object)col).name == RuntimeServices.op_Addition("flag-", enemyTeamName)) { StartCoroutine(grabFlag((Flag)col.gameObject.GetComponent(typeof(Flag)))); }
            else if (((UnityEngine.Object)col).name == RuntimeServices.op_Addition("baseTrig-", teamName)) { StartCoroutine(captureFlag(col.gameObject.transform.parent.gameObject)); }
        }
    }

    public virtual void Main()
    {
        // One slot per front and rear wheel transform; Awake calls this before anything fills the
        // array.
        wheels = new Wheel[frontWheels.Length + rearWheels.Length];
    }
}
