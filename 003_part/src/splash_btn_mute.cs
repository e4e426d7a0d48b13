/*
 * Mute toggle driven by both a click and the M key. Awake reads AudioListener.pause to choose the
 * matching texture and muteLevel, so the button matches a mute state carried over from another
 * scene. Each toggle flips muteLevel between 1 (sound on) and 0 (muted), sets pause and volume
 * together, and swaps between btnTexture and btnTexture2.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class splash_btn_mute : MonoBehaviour { //Mute Button
    public bool isEnabled = true;
    public Texture btnTexture;
    public Texture btnTexture2;
    public AudioClip soundhover;
    public AudioClip beep;
    /// <summary>
    /// 1 means sound on and 0 means muted, kept in step with AudioListener.pause.
    /// </summary>
    private int muteLevel = 1;
    private float br = 0.5f;

    public virtual void Awake()
    {
        // Destroy takes effect at the end of the frame, so the rest of Awake still runs.
        if (!isEnabled)
        {
            UnityEngine.Object.Destroy(((Component)this).gameObject);
        }
        if (!AudioListener.pause)
        {
            muteLevel = (int)(1);
            renderer.material.mainTexture = btnTexture;
        }
        else
        {
            muteLevel = (int)(0);
            renderer.material.mainTexture = btnTexture2;
        }
    }

    public virtual void Start()
    {
        renderer.material.color = new Color(br, br, br);
    }

    public virtual void OnMouseEnter()
    {
        if (soundhover != null)
        {
            audio.PlayOneShot(soundhover);
        }
        renderer.material.color = new Color(1, 1, 1);
    }

    public virtual void OnMouseExit()
    {
        renderer.material.color = new Color(br, br, br);
    }

    public virtual void OnMouseUp()
    {
        audio.PlayOneShot(beep);
        // Pause and volume are both set, so volume 0 also silences sources that keep playing
        // through a listener pause.
        if (muteLevel == (int)0)
        {
            muteLevel = (int)(1);
            AudioListener.pause = false;
            AudioListener.volume = 1;
            renderer.material.mainTexture = btnTexture;
        }
        else
        {
            muteLevel = (int)(0);
            AudioListener.pause = true;
            AudioListener.volume = 0;
            renderer.material.mainTexture = btnTexture2;
        }
    }

    public virtual void Update()
    {
        // The M key repeats the click toggle without the beep and works wherever the pointer is.
        if (Input.GetKeyDown(KeyCode.M))
            if (muteLevel == (int)0)
            {
                muteLevel = (int)(1);
                AudioListener.pause = false;
                AudioListener.volume = 1;
                renderer.material.mainTexture = btnTexture;
            }
            else
            {
                muteLevel = (int)(0);
                AudioListener.pause = true;
                AudioListener.volume = 0;
                renderer.material.mainTexture = btnTexture2;
            }
    }

    public virtual void Main() { }
}
