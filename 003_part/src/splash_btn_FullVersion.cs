/*
 * Link button that opens an external site when released. Awake frees and shows the cursor and,
 * when Preload.sponsor is set, takes it as the site, then either turns off the collider in scene 0
 * or destroys the button in scenes past Game.offsetLevelNum. Start finds the scene's Game; hover
 * and click are ignored while its mode is "race". With no over texture, hover feedback is a tint
 * change from br to white.
 */
using Boo.Lang.Runtime;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class splash_btn_FullVersion : MonoBehaviour { //Splash Full Version Button script
    private string parentSiteURL = "quadaria.example";
    private Game g;
    private bool isEnabled = true;
    public Texture btnTexture;
    public Texture btnTextureOV;
    public string levelToLoad;
    public AudioClip soundhover;
    public AudioClip beep;
    public bool QuitButton;
    public float br = 0.5f;

    public virtual void Awake()
    {
        Screen.lockCursor = false;
        Screen.showCursor = true;
        if (RuntimeServices.ToBool(Preload.sponsor))
        {
            parentSiteURL = (string)RuntimeServices.Coerce(Preload.sponsor, typeof(string));
            // In scene 0 the button stays visible but, without an enabled collider, receives no
            // mouse events.
            if (Application.loadedLevel == (int)0)
            {
                ((Component)this).gameObject.collider.enabled = false;
            }
            else
            {
                // Scenes 1 up to offsetLevelNum keep the button fully working.
                if (Application.loadedLevel > Game.offsetLevelNum)
                {
                    UnityEngine.Object.Destroy(((Component)this).gameObject);
                }
            }
        }
    }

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
        // When the scene has no Game, g is null and the race check is skipped, so the button stays
        // usable.
        if (g != null && g.mode == "race")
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
            renderer.material.color = new Color(1, 1, 1);
        }
    }

    public virtual void OnMouseExit()
    {
        if ((bool)btnTexture)
        {
            renderer.material.mainTexture = btnTexture;
        }
        if (!(bool)btnTextureOV)
        {
            renderer.material.color = new Color(br, br, br);
        }
    }

    public virtual void OnMouseUp()
    {
        if (!isEnabled)
        {
            return;
        }
        if (g != null && g.mode == "race")
        {
            return;
        }
        audio.PlayOneShot(beep);
        if ((bool)btnTexture)
        {
            renderer.material.mainTexture = btnTexture;
        }
        // Backslashes are doubled before quotes are escaped, so a quote in the URL stays inside
        // the single-quoted JavaScript string; reversing the order would also double the
        // backslashes added for quotes.
        string escapedURL = parentSiteURL.Replace("\\", "\\\\").Replace("'", "\\'");
        // ExternalEval runs the window.open script in the hosting page, and OpenURL then opens the
        // same address directly.
        Application.ExternalEval(RuntimeServices.op_Addition(RuntimeServices.op_Addition("window.open('http://", escapedURL), "', \'_top\');"));
        Application.OpenURL(RuntimeServices.op_Addition("http://", parentSiteURL));
    }

    public virtual void Main() { }
}
