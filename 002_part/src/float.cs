using UnityEngine;

[System.Serializable]
public class Float : MonoBehaviour
{
    
    private Transform tf;
    private Rigidbody rb;
    
    public virtual void Awake()
    {
        tf = transform;
        rb = rigidbody;
    }
    
    public virtual void FixedUpdate()
    {
        // Only layer 19 is probed, from 10 units above the object and down to 20 units.
        int mask = 1<<19;
        RaycastHit hit;
        if (Physics.Raycast(tf.position + new Vector3(0,10,0), Vector3.down, out hit, 20, mask )) {
            float yDest = hit.point.y;
            // Force is ten times the depth below the hit point, so 2 units below pushes up with
            // 20 and 2 units above pulls down with 20.
            float impF = (yDest - tf.position.y) * 10;
            rb.AddForce(new Vector3(0, impF, 0));
            print(impF);
        }
    }
    
    
    public virtual void Main()
    {
    }
}
