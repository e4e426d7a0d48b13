/*
 * Pushes its Rigidbody upward every physics step by five times its mass plus a sine wave of
 * amplitude mag.
 */
using UnityEngine;

public class siny : MonoBehaviour { // Vertical sine force
    public float mag = (float)10;
    public float freq = 10f;
    private float x;
    private Rigidbody rb;
    
    public virtual void Start()
    {
        rb = rigidbody;
    }
    
    public virtual void FixedUpdate()
    {
        // x counts steps, so the phase is steps times freq radians.
        x += 1;
        float force = rb.mass * 5 + Mathf.Sin(x * freq) * mag;
        rb.AddForce(0, force, 0);

    }
    
    public virtual void Main() { }
}
