// Stand-in for the outside FPS kit's FPSRigidBodyWalker script: only the fields FPSPlayer reads and writes.
using UnityEngine;

public class FPSRigidBodyWalker : MonoBehaviour
{
	public bool climbing;
	public bool lowerGunForClimb;
	public bool cancelSprint;
	public bool canRun;
	public float inputX;
	public float inputY;
	public float sprintStopTime;
	public float playerHeightMod;
	public bool holdingBreath;
	public bool drowning;
}
