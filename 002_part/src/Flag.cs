/*
 * Carries a capture-the-flag flag on a car, but only in "ctf" arena mode. While ownerCar is set,
 * each frame the flag copies that car's pose and then shifts to a fixed mount point. reset drops
 * the flag and then clears attachedToBase, in that order. dupTrans copies a transform's pose onto
 * a new empty object.
 */
using UnityEngine;

[System.Serializable]
public partial class Flag : MonoBehaviour
{
    
    private Game g;
    
    private Transform tf;
    private Transform startTrans;
    private GameObject winTransObj;
    private Transform winTrans;
    
    [HideInInspector]
    public Car ownerCar;
    [HideInInspector]
    public bool attachedToBase;
    
    private InteractiveCloth cloth;
    private float tearFactor;
    
    public Material defaultMaterial;
    public Material carriedMaterial;
    
    public GameObject trailFX;
    
    public virtual void updateStartPos()
    {
        startTrans.position = tf.position;
    }
    
    public virtual void Update()
    {
        if (Game.arenaMode != "ctf") return;
        if (ownerCar) {
            // Cars with carTypeNum above 0 follow their own transform; type 0 follows the parent
            // transform of the car's transform.
            if ((ownerCar.carTypeNum > 0)) {
                tf.position = ownerCar.tf.position;
                tf.rotation = ownerCar.tf.rotation;
            }
            else {
                tf.position = ((ownerCar.tf.parent as Transform )).transform.position;
                tf.rotation = ((ownerCar.tf.parent as Transform )).transform.rotation;
            }
            // Translate moves in the flag's own axes, after it has taken the car's rotation, so
            // the offset stays fixed relative to the car. Type 11 gets a further 2 up and 2.5
            // forward on top of it.
            tf.Translate(new Vector3( -0.2407185f, 1.113588f, 1.941305f));
            if (ownerCar.carTypeNum == 11) tf.Translate(new Vector3(0, 2, 2.5f));
        }
        // Once the cloth has torn, tearFactor is set to 0 and then back to the stored value.
        if (cloth.isTeared) {
            cloth.tearFactor = 0;
            cloth.tearFactor = tearFactor;
        }
    }
    
    public virtual void reset()
    {
        drop();
        attachedToBase = false;
    }
    
    public virtual Transform dupTrans(Transform origTF)
    {
        // The new object sits at the scene root, so copying world position and rotation gives the
        // same pose. localScale matches only while the original has no scaled parents.
        Transform dup = ((new GameObject()) as GameObject ).transform;
        dup.position = origTF.position;
        dup.rotation = origTF.rotation;
        dup.localScale = origTF.localScale;
        return dup;
    }
    
    
    public virtual void Main()
    {
    }
}
