/*
 * Flies a fired rocket or projectile and turns its hits into area damage. fire sets team colours,
 * turns off collisions with the firing car and with active penetrable objects, and starts the
 * trails and launch sound. It then runs UpdateCollisionCheck every 0.05 s while alive is true. A
 * collision, a water hit or a distance rule calls explode. alive makes the blast happen once, and
 * then the light fades out. fireShow runs the same flight with forShowOnly set, which stops damage
 * from being sent.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Rocket : MonoBehaviour
{
    
    /// <summary>
    /// Replaced in fire by the gun's type. Only the value "rocket" makes show shots steer toward
    /// their target.
    /// </summary>
    private string type = "rocket";
    public float dmgCoef = 4;
    private Rigidbody rb;
    public int forceMag = 4000;
    public float forceMagUp = 1.0f;
    
    public float duration = 4;
    public float explodeDistThresh = 2.0f;
    public float additionalDamageArea = 20;
    
    public float distToPlayerCoef = 0.015f;
    private float curDistToPlayer;
    
    public GameObject detonator;
    public GameObject detonator_red;
    public GameObject detonator_blue;
    public GameObject smoketrailHot;
    public GameObject smoketrailHot_red;
    public GameObject smoketrailHot_blue;
    public GameObject smoketrail;
    
    private object teamEnemies;
    
    public GameObject fx_splash;
    public GameObject fx_splash2;
    public AudioClip snd_Launch;
    public AudioClip snd_Splash;
    private AudioSource snd;
    
    private Game g;
    
    private Transform tf;
    
    private Car closestEnemy;
    
    /// <summary>
    /// Last whole-unit distance to the target. The large start value lets the first reading pass
    /// the "not moving away" tests.
    /// </summary>
    private int prevDist = 999999;
    private Vector3 prevPos;
    
    [HideInInspector]
    public Car car;
    
    private bool alive;
    
    private bool forShowOnly = false;
    
    [HideInInspector]
    public Car enemyTargetForShowOnly;
    
    public virtual void Awake()
    {
        tf = transform;
        rb = rigidbody;
        gameObject.tag = "rocket";
        g = ((Game)(FindObjectOfType(typeof(Game))));
    }
    
    public virtual void fireShow(Car _car, Car forceTarget)
    {
        // With a forced target, collision detection is off, so the show rocket can only explode by
        // the distance checks or the water check.
        if (forceTarget) {
            enemyTargetForShowOnly = forceTarget;
            rigidbody.detectCollisions = false;
        }
        forShowOnly = true;
        StartCoroutine(fire(_car));
    }
    
    
    public virtual IEnumerator fire(Car _car)
    {
        alive = true;
        car = _car;
        type = car.gun.type;
        
        if (car.isPlayer) {
            rb.rigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
        }
        
        // The team prefabs and colour replace the defaults before the Instantiate calls below, so
        // the copies come out tinted. The tint goes on sharedMaterial, so every object using that
        // material turns the same colour.
        if (Game.multiplayerMode == "arena") {
            if (car.teamName == "blue") {
                smoketrailHot = smoketrailHot_blue;
                ((Light)(gameObject.GetComponent(typeof(Light)))).light.color = Color.blue;
                smoketrailHot.renderer.sharedMaterial.color = Color.blue;
                detonator = detonator_blue;
            }
            else {
                smoketrailHot = smoketrailHot_red;
                ((Light)(gameObject.GetComponent(typeof(Light)))).light.color = Color.red;
                smoketrailHot.renderer.sharedMaterial.color = Color.red;
                detonator = detonator_red;
            }
        }
        
        int i = 0;
        // Only enabled colliders are passed, so the rocket cannot hit the car that fired it at
        // launch.
        Component[] colliders = car.transform.GetComponentsInChildren(typeof(Collider));
        
        for(int l = colliders.Length; i < l; i++){
            if (((Collider)colliders[i]).enabled) Physics.IgnoreCollision((Collider)colliders[i], collider);
        }
        
        
        //ignore penetrable objects
        int j = 0;
        object[] arr = (g.penetrableObjects as object[]);
        int len = arr.Length;
        while (j < len) {
            object obj = (arr[j] as object);
            if (!(obj is GameObject)) obj = Boo.Lang.Runtime.RuntimeServices.Coerce(obj, typeof(GameObject));
            // Entries that are null are skipped, and inactive objects are left out, so only active
            // penetrable objects let the rocket pass through.
            if ((((GameObject)obj )== (GameObject)null)){
                j++;
                continue;
            }
            object obj1 = (arr[j] as object);
            if (!(obj1 is GameObject)) obj1 = Boo.Lang.Runtime.RuntimeServices.Coerce(obj1, typeof(GameObject));
            if (((GameObject)obj1 ).active){
                object obj2 = (arr[j] as object);
                if (!(obj2 is GameObject)) obj2 = Boo.Lang.Runtime.RuntimeServices.Coerce(obj2, typeof(GameObject));
                Physics.IgnoreCollision(((GameObject)obj2 ).collider, collider);
            }
            
            j++;
        }
        
        
        // The prefab fields are overwritten with the spawned copies; Update then moves these
        // copies and explode destroys them.
        smoketrail = ((GameObject)(Instantiate(smoketrail, tf.position, Quaternion.identity)));
        smoketrailHot = ((GameObject)(Instantiate(smoketrailHot, tf.position, Quaternion.identity)));
        snd = ((AudioSource)(gameObject.AddComponent(typeof(AudioSource))));
        snd.PlayOneShot(snd_Launch);
        
        prevPos = tf.position;
        
        // The object is removed after duration seconds even if it never explodes;
        // UpdateCollisionCheck then sees tf as null and ends the loop.
        Destroy(gameObject, duration);
        while (alive) {
            UpdateCollisionCheck();
            yield return (new WaitForSeconds(0.05f));
        }
    }
    
    public virtual void Update()
    {
        if (smoketrail) smoketrail.gameObject.transform.position = rb.position;
        if (smoketrailHot) smoketrailHot.gameObject.transform.position = rb.position;
        if (!alive) rigidbody.velocity = Vector3.zero;
    }
    
    
    /// <summary>
    /// Distances here are cut to whole units, so 3.9 counts as 3. A rocket that is moving away from
    /// its target is taken to have passed it and explodes.
    /// </summary>
    public virtual void UpdateCollisionCheck()
    {
        if (((Transform)tf )== (Transform)null){
            alive = false;
            return;
        }
        // Below the water surface the rocket explodes, unless the camera is inside an underwater
        // tunnel.
        if ((g.water && !CarCam.insideUnderwaterTunnel) && tf.position.y <= g.water.transform.position.y) {
            StartCoroutine(explode());
        }
        int dist;
        Vector3 dir;
        if (enemyTargetForShowOnly) {
            if (type == "rocket") {
                // A show rocket aims 2 units along the target's up axis above its centre and keeps
                // its speed. It explodes within 4 units, or when the distance grows.
                dir = enemyTargetForShowOnly.tf.position + (enemyTargetForShowOnly.tf.up * 2) - tf.position;
                rb.velocity = dir.normalized * rb.velocity.magnitude;
            }
            dist = ((int)(Vector3.Distance(tf.position, enemyTargetForShowOnly.tf.position)));
            if ((((dist < 4) || dist > prevDist))) StartCoroutine(explode());
            prevDist = ((int)(Vector3.Distance(tf.position, enemyTargetForShowOnly.tf.position)));
        }
        else {
            if (closestEnemy != null) {
                dist = ((int)(Vector3.Distance(tf.position, closestEnemy.tf.position)));
                // After locking on, the rocket explodes once the gap grows, unless it is within
                // explodeDistThresh of the player.
                if (((dist > prevDist) && !(Vector3.Distance(tf.position, g.player.tf.position) <= explodeDistThresh))) StartCoroutine(explode());
                prevDist = dist;
            }
            else {
                if (!g.player) return;
                curDistToPlayer = Vector3.Distance(tf.position, g.player.tf.position);
                // Only the player's rockets search for a target. The first team enemy closer than
                // explodeDistThresh (for example, 2) whose whole distance is not above prevDist is
                // locked in, and the loop stops.
                if (car.isPlayer) {
                    IEnumerator enemies = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(g.getTeamEnemies());
                    while (enemies.MoveNext()) {
                        object current = ((object)enemies.Current);
                        if (!(current is Car)) current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(Car));
                        Car enemy;
                        enemy = ((Car)current);
                        dist = ((int)(Vector3.Distance(tf.position, enemy.tf.position)));
                        UnityScript.Lang.UnityRuntimeServices.Update(enemies, ((object)enemy));
                        if ((dist < explodeDistThresh) && dist <= prevDist){
                            closestEnemy = enemy;
                            UnityScript.Lang.UnityRuntimeServices.Update(enemies, ((object)enemy));
                            prevDist = dist;
                            break;
                        }
                    }
                }
            }
        }
    }
    
    
    public virtual void OnCollisionEnter(Collision collision)
    {
        if (car.isPlayer) {
            Car hitCar = null;
            GameObject p = collision.gameObject;
            // Walks up to the root object, because the Car component sits on the root of whatever
            // child collider was hit.
            while (((Transform)((Transform)p.transform.parent) )!= (Transform)null){
                p = p.transform.parent.gameObject;
            }
            hitCar = ((Car)p.GetComponent(typeof(Car)));
            if (hitCar && !hitCar.isEnemy) {
                g.inform("(TeamMate Protected)");
                g.informDmg( -1, tf.position);
            }
        }
        // The rocket explodes after any collision. Teammates only get a message here; explode is
        // where their damage is set to 0.
        StartCoroutine(explode());
    }
    
    
    public virtual IEnumerator explode()
    {
        // alive is cleared further down, so a second call after the blast does nothing.
        if (!(alive)) yield break;
        snd.Stop();
        Instantiate(detonator, transform.position, Quaternion.identity);
        // A blast less than 1 unit above the water adds two splash effects, each turned to x =
        // -90.
        if ((g.water && !CarCam.insideUnderwaterTunnel) && tf.position.y < (g.water.transform.position.y + 1)) {
            snd.PlayOneShot(snd_Splash);
            GameObject fx = ((GameObject)(Instantiate(fx_splash, tf.position, Quaternion.identity)));
            Quaternion rot = fx.transform.rotation;
            Vector3 angles = rot.eulerAngles;
            angles.x = -90;
            rot.eulerAngles = angles;
            fx.transform.rotation = rot;
            fx = ((GameObject)(Instantiate(fx_splash2, tf.position, Quaternion.identity)));
            Quaternion rot2 = fx.transform.rotation;
            Vector3 angles2 = rot2.eulerAngles;
            angles2.x = -90;
            rot2.eulerAngles = angles2;
            fx.transform.rotation = rot2;
        }
        Car[] teamEnemies = null;
        if (g==null){
            Destroy(gameObject);
            yield break;
        }
        // The player's rockets check all team enemies; any other car's rocket checks only the
        // player.
        if (car.isPlayer) teamEnemies = ((g.getTeamEnemies()).ToBuiltin(typeof(Car)) as Car[]); else if (g.player != null) teamEnemies = new Car[]{ g.player };
        Vector3 imp = new Vector3();
        float dist = 0.0f;
        // With the defaults this is 2 + 20 = 22 units. Jets count their distance at a fifth, so a
        // jet 50 units away counts as 10 and is hit.
        float dmgArea = (explodeDistThresh + additionalDamageArea);
        if ((teamEnemies!= (null as Car[]))) {
            int i = 0;
            Car[] arr = (((Car[])teamEnemies) as Car[]);
            int len = arr.Length;
            while (i < len) {
                dist = Vector3.Distance(((Rigidbody)rigidbody ).position, arr[i].rigidbody.position);
                if (arr[i].type == "jet") dist *= 0.2f;
                if (dist >= dmgArea){
                    i++;
                    continue;
                }
                float dmg = 0;
                if (!string.IsNullOrEmpty(Game.multiplayerMode)) {
                    // Example: dmgCoef 4 and damageUpgrade 2 give -5. Beyond 4 units the value is
                    // divided by a quarter of the distance, so at 10 units it is -5/2.5 = -2, and
                    // informDmg shows floor(-1 - 20) = -21.
                    dmg = -(dmgCoef + car.gun.damageUpgrade * 0.5f);
                    if (dist > 4) dmg = dmg / (dist * 0.25f);
                    if (dmg > 0){
                        print("NO DAMAGE:"+dmg);
                        dmg = 0;
                    }
                    // Cars on the firing car's team, and cars killed less than 10 seconds ago,
                    // take no damage.
                    if (car.teamName != string.Empty && arr[i].teamName == car.teamName) dmg = 0;
                    if (arr[i].secsSinceKilled < 10) {
                        dmg = 0;
                        g.inform("(Spawn Protected)");
                    }
                    if (((dmg < 0) && !forShowOnly)) {
                        ArrayList _params = new ArrayList();
                        _params.Add(g.player);
                        _params.Add(arr[i]);
                        _params.Add(dmg);
                        // The damage request goes to the firing car as doDamage with the player,
                        // the target and the amount.
                        car.SendMessage("doDamage", _params);
                        g.informDmg(Mathf.FloorToInt(-1 + dmg * 10), ((Car)arr[i]).tf.position);
                    }
                }
                else {
                    // Outside multiplayer, damage grows as the target gets closer; the player
                    // takes a tenth of it. As online, a sum above 0 does no damage and no healing.
                    dmg = -5 - ((explodeDistThresh - dist) * dmgCoef);
                    if (dmg > 0) dmg = 0;
                    if (arr[i].isPlayer) arr[i].addHealth(dmg * 0.1f); else arr[i].addHealth(dmg);
                }
                if (dist < explodeDistThresh / 2) dist = explodeDistThresh / 2;
                i++;
            }
        }
        if (renderer){
            renderer.enabled = false;
        }
        
        // Setting alive to false ends the fire loop, and Update then holds the body still. The
        // hidden rocket stays for 1 s while its light fades.
        alive = false;
        if (((Transform)tf ).childCount != 0) ((tf.GetChild(0) as Transform )).renderer.enabled = false;
        Destroy(smoketrail, 0.5f);
        Destroy(smoketrailHot);
        Destroy(gameObject, 1);
        while (!alive) {
            ((Light)(GetComponent(typeof(Light)) as Component)).light.intensity = ((Light)(GetComponent(typeof(Light)) as Component)).light.intensity * 0.96f;
            if (((Light)(GetComponent(typeof(Light)) as Component)).light.intensity < 0.2f) {
                ((Light)(GetComponent(typeof(Light)) as Component)).light.enabled = false;
                break;
            }
            yield return (new WaitForSeconds(0.01f));
        }
    }
    
    
    public virtual void Main()
    {
    }
}
