/*
 * Shows the finish effect: five effect objects start hidden because Start calls reset, and finish
 * or activate plays the finish clip once and shows all five together. reset hides them again.
 */
using UnityEngine;

[System.Serializable]
public class FinishBox : MonoBehaviour
{
    
    private Game g;
    public AudioClip finishSnd;
    
    public bool isLanded;
    
    public GameObject ps1;
    public GameObject ps2;
    public GameObject ps3;
    public GameObject ps4;
    public GameObject ps5;
    
    private int cTiresLanded;
    
    public virtual void Start()
    {
        g = ((Game)(FindObjectOfType(typeof(Game))));
        reset();
    }
    
    public virtual void finish()
    {
        activate();
    }
    
    public virtual void reset()
    {
        ps1.active = false;
        ps2.active = false;
        ps3.active = false;
        ps4.active = false;
        ps5.active = false;
    }
    
    public virtual void activate()
    {
        // PlayOneShot needs an AudioSource on this object; the clip plays over any sound already
        // on that source.
        audio.PlayOneShot(finishSnd);
        ps1.active = true;
        ps2.active = true;
        ps3.active = true;
        ps4.active = true;
        ps5.active = true;
    }
    
    public virtual void Main()
    {
    }
}
