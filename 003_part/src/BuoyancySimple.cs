/*
 * Every 0.05 seconds, pushes a rigidbody up while it is below a water height read once at start,
 * with force growing with depth, and damps its motion.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class BuoyancySimple : MonoBehaviour
{
	private float force;

	private float damp;

	private Game g;

	private Transform tf;

	private Rigidbody rb;

	private Vector3 addForce;

	private float waterY;

	public Transform waterTrans;

	public BuoyancySimple()
	{
		force = 200f;
		damp = 0.8f;
	}

	public virtual IEnumerator Start()
	{
		g = (Game)FindObjectOfType(typeof(Game));
		tf = transform;
		rb = rigidbody;
		// With mass 2, the upward push is 400 per unit of depth.
		addForce = Vector3.up * rb.mass * force;
		if (waterTrans == null && g.water != null)
		{
			waterY = g.water.transform.position.y;
		}
		else
		{
			waterY = waterTrans.position.y;
		}
		while (true)
		{
			step();
			yield return new WaitForSeconds(0.05f);
		}
	}

	public virtual void step()
	{
		float depth = rb.position.y - waterY;
		// A negative depth means the body is under water.
		if (!(depth >= 0f))
		{
			rb.AddForce(-depth * addForce);
			// Vertical speed drops by 0.8 each step, and then all motion drops by a further 0.99.
			float dampedVelocityY = rb.velocity.y * damp;
			Vector3 value = rb.velocity;
			value.y = dampedVelocityY;
			rb.velocity = value;
			rb.velocity *= 0.99f;
			rb.angularVelocity *= 0.99f;
		}
	}

	public virtual void Main()
	{
	}
}
