/*
 * Button that loads the scene named Splash when released. Hover shows btnTextureOV when one is
 * assigned, otherwise it raises the tint from br to 0.9; exit restores both the texture and the
 * tint.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class splash_btn_QUIT : MonoBehaviour { //Splash Quit Button script
    private string parentSiteURL = "quadaria.example";
    private Game g;
    private bool isEnabled = true;
    public Texture btnTexture;
    public Texture btnTextureOV;
    public string levelToLoad;
    public AudioClip soundhover;
    public AudioClip beep;
    public float br = 0.6f;

    public virtual void Start()
    {
        if ((bool)btnTexture)
        {
            renderer.material.mainTexture = btnTexture;
        }
        g = (Game)(object)UnityEngine.Object.FindObjectOfType(typeof(Game));
        if (!(bool)btnTextureOV)
        {
            renderer.material.color = new Color(br, br, br);
        }
    }

    public virtual void OnMouseEnter()
    {
        if (!isEnabled)
        {
            return;
        }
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
            renderer.material.color = new Color(0.9f, 0.9f, 0.9f);
        }
    }

    public virtual void OnMouseExit()
    {
        if ((bool)btnTexture)
        {
            renderer.material.mainTexture = btnTexture;
        }
        // The tint is reset even when an over texture exists, so either kind of highlight is
        // undone.
        renderer.material.color = new Color(br, br, br);
    }

    public virtual void OnMouseUp()
    {
        if (!isEnabled)
        {
            return;
        }
        // Loading by name needs a scene called Splash in the build settings.
        Application.LoadLevel("Splash");
    }

    public virtual void Main() { }
}
