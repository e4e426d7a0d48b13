/*
 * Drives the main follow camera around the player's rigidbody, which Awake finds by the Player
 * tag. Start finds the Game instance that Update, LateUpdate and FixedUpdate all read, and keeps
 * the water's rotation. While the mode is "pan", Start also hops the camera between CamPan1 and
 * CamPan{totalPans} every six seconds. Update swaps fog and flips the water when the camera dips
 * below the water surface, and undoes both when it rises again. FixedUpdate places and aims the
 * camera each physics tick from per-car-type framing values, with special shots for finish,
 * multiplayer flag events and gun panning.
 */
using UnityEngine;
using System.Collections;

[System.Serializable] public partial class CarCam : MonoBehaviour {
	private Game g;
	[HideInInspector] public Rigidbody target;
	public static Camera eventCam;
	/// <summary>
	/// While true, Update keeps the above-water look even below the surface; LateUpdate clears it
	/// in any frame the camera is above the water.
	/// </summary>
	public static bool insideUnderwaterTunnel = false;
	
	public bool flipWater = true;
	/// <summary>
	/// height, targetHeight, distance and speed are overwritten at every in-car FixedUpdate tick,
	/// so these initial values only hold before the first one.
	/// </summary>
	private float height = 1.0f;
	private float targetHeight = 2.0f;
	private float distance = 7.5f;
	private float speed = 0.2f;
	
	public int totalPans = 3;
	
	public bool isUnderwater = false;
	public Transform insideCarCamT;
	
	private Transform tf;
	
	private float fogFar;
	private Color fogClr;
	
	/// <summary>
	/// Counts FixedUpdate ticks spent in the finish or flagCaptured modes; multiplayer play resets
	/// it to 0 once it leaves those modes.
	/// </summary>
	private int cFinishDelay;
	
	private float FOV;
	private float FOVzoom = 60;
	private float FOVturbo = 80;
	/// <summary>
	/// Mode seen on the previous normal-cam tick; a mismatch makes the camera jump straight to its
	/// spot instead of easing.
	/// </summary>
	private string prevMode = "";
	
	public GameObject arrowPointer;
	private Vector3 arrowPointAtPos;
	private Quaternion waterRotOrig;
	
	new public void Awake(){
		fogFar = RenderSettings.fogEndDistance;
		fogClr = RenderSettings.fogColor;
		FOV = Camera.main.fieldOfView;
		if(GameObject.FindGameObjectWithTag("Player")) target = GameObject.FindGameObjectWithTag("Player").rigidbody;
		if(arrowPointer != null) arrowPointer.SetActive(false);
	}
	
	new public IEnumerator  Start (){

	    tf = transform;
		g = (Game)FindObjectOfType(typeof(Game));
		if (g == null){
			yield break;
		}
		if(g.water != null) waterRotOrig = g.water.transform.rotation;
		var camPanNum = 0;
		while(g.mode == "pan"){
			camPanNum += 1;
			// Wraps the pan index, e.g. with totalPans 3 the camera visits CamPan1, 2, 3, 1 and so
			// on.
			if(camPanNum > totalPans) camPanNum = 1;
			transform.position = GameObject.Find("CamPan"+camPanNum).transform.position;
			print("CamPan:"+transform.position);
			yield return new WaitForSeconds (6);
		}
	}
	
	new public void LateUpdate(){
		if(g.water != null){
			if(tf.position.y > g.water.transform.position.y) insideUnderwaterTunnel = false;
		}
	}
	
	new public void Update(){
		if(g.water != null){
			if(!isUnderwater && tf.position.y < g.water.transform.position.y && !insideUnderwaterTunnel){
				if(flipWater){
					var waterRot = g.water.transform.rotation;
					var waterEuler = waterRot.eulerAngles;
					// Only the z Euler angle is set to 180, turning the water plane upside down
					// while keeping its other angles.
					waterEuler.z = 180;
					waterRot.eulerAngles = waterEuler;
					g.water.transform.rotation = waterRot;
				}
				isUnderwater = true;
				if(Game.title == "Haunted"){
					RenderSettings.fogEndDistance = 20;
					RenderSettings.fogColor = new Color(0.05f, 0.1f, 0.15f);
				}else{
					RenderSettings.fogEndDistance = 80;
					RenderSettings.fogColor = new Color(0.2f, 0.25f, 0.3f);
					gameObject.SendMessage("isUnderwater", isUnderwater);
				}
				return;
			}
			if(isUnderwater && tf.position.y > g.water.transform.position.y){
				g.water.transform.rotation = waterRotOrig;
				isUnderwater = false;
				RenderSettings.fogEndDistance = fogFar;
				RenderSettings.fogColor = fogClr;
				if(Game.title == "Haunted") return;
				gameObject.SendMessage("isUnderwater", isUnderwater);
			}
		}
	}
	
	new public void FixedUpdate (){
		
		// In the Garage scene the camera only drifts toward the fixed point (-2,5,-10), closing
		// 0.2 * deltaTime of the gap each tick.
		if(Application.loadedLevelName == "Garage"){
			var garageRot = new Vector3(-2,5,-10);
			transform.position = Vector3.Lerp(transform.position, garageRot, Time.deltaTime * 0.2f);
			return;
		}
		
		if(!g.player){ 
			return;
		}
		if(g.player.isInCar == false){
			var camScale = Camera.main.transform.localScale;
			camScale.x = 1;
			camScale.y = 1;
			Camera.main.transform.localScale = camScale;
		}else{
			if(g.player.isLockPlayerPos == true) return; // do not update while using mini map
			if(target == null) return;
			
			// update pointer to next race path:
			if(arrowPointer != null && arrowPointer.active == true && Game.paths.points.length > 0){
				var desiredPointAtPos = (Game.paths.points[g.player.pGoalPathNum] as Point).position;
				// Eases the arrow's aim toward the current goal point, e.g. a 0.02 s tick closes
				// 20% of the gap.
				arrowPointAtPos = Vector3.Lerp(arrowPointAtPos, desiredPointAtPos, Time.deltaTime * 10);
				arrowPointer.transform.LookAt( arrowPointAtPos );
			}
			
			height = 5.0f;
			targetHeight = 0;
			distance = 11.0f;
			speed = 15.0f;
			
			switch(g.player.carTypeNum){
				case 3: height = 4.0f; distance = 14.0f; speed = 6.0f; break; //slowest car
				case 4: height = 4.0f; distance = 15.0f; speed = 17.0f; break;
				case 6: speed = 10.0f; height = 6.0f; distance = 17.0f; targetHeight = 0; break; //truck and semi
				case 7: height = 15.0f; distance = 40.0f; targetHeight = -10; speed = 15.0f; break;
				case 8: height = 5.0f; distance = 12.0f; targetHeight = 0; speed = 26; break; //ship and boat
				case 9: height = 4.0f; distance = 15.0f; speed = 17.0f; break; //runner
				case 11: speed = 10.0f; height = 8.0f; distance = 18.0f; targetHeight = -5; break;
				case 12: speed = 20.0f; height = 6.0f; distance = 14.0f; targetHeight = 0; break;
			}
			
			// An inactive player gets a far, high view: the defaults become distance 44, height
			// 40, speed 5.
			if(g.player.isActive == false){
				distance = distance *  4;
				height = height *  8;
				speed = 5.0f;
			}
		
			var realSpeed = speed;
			Vector3 position;
			Vector3 wantedPosition = Vector3.zero;
			
			if(g.mode == "countdown" && g.player.countdownFreeroamActive == false) realSpeed = 0.1f; // slow during countdown
			if(g.mode == "pan") realSpeed = 0.1f; // slow during pan
			
			if(target){
				wantedPosition = target.position + Vector3.up * height;
				
				if(g.mode == "finish"){
					
					cFinishDelay += 1;
					// After more than 110 finish ticks the camera eases to 3 * distance ahead of
					// the car (33 units with the defaults), 5 units up, looking back with pitch
					// zeroed.
					if(cFinishDelay > 110){
						position = target.position + target.transform.forward * distance * 3.0f;
						position.y = target.position.y + 5.0f;
						realSpeed = 2.0f;
						
						transform.position = Vector3.Lerp(transform.position, position, Time.deltaTime * realSpeed);
						transform.LookAt(wantedPosition + Vector3.up * targetHeight);
						var finishAngles = transform.localEulerAngles;
						finishAngles.x = 0;
						transform.localEulerAngles = finishAngles;
						return;
					}
				}
				if(!string.IsNullOrEmpty(Game.multiplayerMode)){
					if(g.mode == "flagCaptured"){
						
						cFinishDelay++;
						// Only the first flagCaptured tick sets up the event camera: 120 units
						// along the winning base's negative right axis, 25 units up, aimed at the
						// base.
						if(cFinishDelay == 1 && !string.IsNullOrEmpty(g.winningTeam)){
							// create new cam to transit to 
							if(eventCam == null) createEventCam();
							eventCam.gameObject.SetActive(true);
							eventCam.transform.position = GameObject.Find("BaseTeam-"+g.winningTeam).transform.position - GameObject.Find("BaseTeam-"+g.winningTeam).transform.right*120;
							var eventCamPos = eventCam.transform.position;
							eventCamPos.y = eventCam.transform.position.y + 25;
							eventCam.transform.position = eventCamPos;
							eventCam.transform.LookAt(GameObject.Find("BaseTeam-"+g.winningTeam).transform.position);
						}
					}else if(g.mode == "resetBattle"){
						if(!string.IsNullOrEmpty(g.winningTeam) && GameObject.Find("BaseTeam-"+g.winningTeam).transform != null){
							// In resetBattle the main camera itself holds that base shot, 30 units
							// up, and the early return skips all later placement.
							tf.position = GameObject.Find("BaseTeam-"+g.winningTeam).transform.position - GameObject.Find("BaseTeam-"+g.winningTeam).transform.right*120;
							var camPos = tf.position;
							camPos.y = tf.position.y + 30;
							tf.position = camPos;
							tf.LookAt(GameObject.Find("BaseTeam-"+g.winningTeam).transform.position);
							return;
						}
					}else{
						// Once the mode leaves these event states and finish, the event camera is
						// removed and the counter reset, so the next event starts from tick 1 again.
						if(cFinishDelay > 0 && g.mode != "finish"){
							if(eventCam) Destroy(eventCam.gameObject);
							cFinishDelay = 0;
						}
					}
				}
				
			} //end if target
			
			// While the gun pans, the camera trails the gun transform at twice realSpeed, copies
			// its rotation and narrows FOV by 0.2 per tick down to FOVzoom.
			if(g.player.gun && g.player.gun.isPanning){
				var go = g.player.gun.tf;
				if(g.player.carTypeNum == 7) position = go.position - go.transform.forward*40 + go.transform.up*5; // crane
				else if(g.player.carTypeNum == 8) position = go.position - go.transform.forward*14 + go.transform.up; // navyship
				else position = go.position - go.transform.forward*5 + go.transform.up; // drone etc
				
				tf.position = Vector3.Lerp(tf.position, position, Time.deltaTime * realSpeed*2);
				
				tf.rotation = go.rotation;
				  
				if(Camera.main.fieldOfView > FOVzoom) Camera.main.fieldOfView -= 0.2f;
				
			}else{ // normal cam:
				
				// FOV grows with forward velocity, e.g. a car at relativeVelocity.z 100 gets 73;
				// reversing pushes it below 60.
				if(g.player.type == "car") Camera.main.fieldOfView = 60 + g.player.relativeVelocity.z * 0.13f;
				else if(g.player.type == "boat") Camera.main.fieldOfView = 60 + g.player.relativeVelocity.z * 0.06f;
				else Camera.main.fieldOfView = 60 + g.player.relativeVelocity.z * 0.02f;
				
				// FOV zoom out on high speed
				var zoomScale = Camera.main.fieldOfView / 60;
				// The x/y scale follows FOV / 60, so 73 gives about 1.22.
				var camLocalScale = Camera.main.transform.localScale;
				camLocalScale.x = zoomScale;
				camLocalScale.y = camLocalScale.x;
				Camera.main.transform.localScale = camLocalScale;
	
				if(target){
					position = target.position - target.transform.forward * distance;
					// The camera sits distance behind the target and height above it, since
					// wantedPosition.y is target y plus height.
					position.y = wantedPosition.y;
					
					// On the tick the mode changes the camera snaps to position, except when
					// entering pan, where it stays put.
					if(g.mode == prevMode) tf.position = Vector3.Lerp(tf.position, position, Time.deltaTime * realSpeed);
					else if(g.mode != "pan") tf.position = position; // directly
					if(g.player.isActive)
						tf.LookAt(wantedPosition + Vector3.up * targetHeight);
					else
						tf.LookAt(g.player.tf.position);
				
				}
				
				prevMode = g.mode;
				
			}
		}//end check player
			
	
	}
}
