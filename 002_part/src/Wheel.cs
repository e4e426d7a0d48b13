using UnityEngine;

/// <summary>
/// One wheel of a Car: its collider, graphics and skid-mark state. lastSkidmark is -1 while no
/// skid trail runs.
/// </summary>
public class Wheel{
	public WheelCollider collider;
	public Transform wheelGraphic;
	public Transform tireGraphic;
	public bool steerWheel = false;
	public bool driveWheel = false;
	public int lastSkidmark = -1;
	public Vector3 lastEmitPosition = Vector3.zero;
	public float lastEmitTime = 0;
	public Vector3 wheelVelo = Vector3.zero;
	public Vector3 groundSpeed = Vector3.zero;
}
