using UnityEngine;

public partial class Flag : MonoBehaviour
{
    
    public virtual void Awake()
    {
        g = (Game)FindObjectOfType(typeof(Game));
        tf = transform;
        startTrans = dupTrans(tf);
        cloth = (InteractiveCloth)GetComponentInChildren(typeof(InteractiveCloth));
        tearFactor = cloth.tearFactor;
    }
    
    /// <summary>
    /// The car carries the flag; Update then follows it.
    /// </summary>
    public virtual void attachTo(Car c)
    {
        ownerCar = c;
        attachedToBase = false;
        if ((bool)carriedMaterial) { cloth.renderer.material = carriedMaterial; }
        if (trailFX != null) { trailFX.SetActive(true); }
    }
    
    /// <summary>
    /// Parks the flag at a base, where no car can grab it until reset.
    /// </summary>
    public virtual void attachTo(GameObject baseObj)
    {
        ownerCar = null;
        attachedToBase = true;
        winTransObj = baseObj;
        winTrans = baseObj.transform;
        tf.position = winTrans.position;
        tf.rotation = winTrans.rotation;
        if ((bool)defaultMaterial) { cloth.renderer.material = defaultMaterial; }
        if (trailFX != null) { trailFX.SetActive(false); }
    }
    
    /// <summary>
    /// Back to its start place. If a car carried it, the player's NetCar clears the room's
    /// flag owner for this team (master only).
    /// </summary>
    public virtual void drop()
    {
        if ((bool)ownerCar && (bool)g && (bool)g.player) { g.player.gameObject.SendMessage("removeFlagOwner", gameObject.name.Replace("flag-", "")); }
        if ((bool)ownerCar) { ownerCar.flagAttached = null; }
        ownerCar = null;
        tf.position = startTrans.position;
        tf.rotation = startTrans.rotation;
        if ((bool)defaultMaterial) { cloth.renderer.material = defaultMaterial; }
        if (trailFX != null) { trailFX.SetActive(false); }
    }
}
