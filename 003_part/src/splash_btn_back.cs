/*
 * Back button that loads the scene one build index below the current one. Awake destroys it when
 * isEnabled was cleared in the Inspector; hover plays a sound and swaps in btnTextureOV or,
 * without one, lifts the tint from br to white.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class splash_btn_back : MonoBehaviour { //Splash back button script
    private Game g;
    public bool isEnabled = true;
    public Texture btnTexture;
    public Texture btnTextureOV;
    public AudioClip soundhover;
    public AudioClip beep;
    private float br = 0.8f;

    public virtual void Awake()
    {
        if (!isEnabled)
        {
            UnityEngine.Object.Destroy(((Component)this).gameObject);
        }
    }

    public virtual void Start()
    {
        renderer.material.mainTexture = btnTexture;
        g = (Game)(object)UnityEngine.Object.FindObjectOfType(typeof(Game));
        if (!(bool)btnTextureOV)
        {
            renderer.material.color = new Color(br, br, br);
        }
    }

    public virtual void OnMouseEnter()
    {
        if (soundhover != null)
        {
            audio.PlayOneShot(soundhover);
        }
        if ((bool)btnTextureOV)
        {
            renderer.material.mainTexture = btnTextureOV;
        }
        else
        {
            renderer.material.color = new Color(1, 1, 1);
        }
    }

    public virtual void OnMouseExit()
    {
        // Exit resets both texture and tint, undoing either hover style.
        renderer.material.mainTexture = btnTexture;
        renderer.material.color = new Color(br, br, br);
    }

    public virtual void OnMouseUp()
    {
        audio.PlayOneShot(beep);
        renderer.material.mainTexture = btnTexture;
        // From scene index 3 this loads scene index 2.
        Application.LoadLevel(Application.loadedLevel - 1);
    }

    public virtual void Main() { }
}
