/*
 * New Game button that resets progress and starts the first track. A click plays beep, writes
 * unlockLevel and trackNum back to 1, then slides the parent group and the camera's LoadingImg
 * right in 0.04 s steps until the image reaches x 0 and the camera's Preload reports readyToRun.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class splash_btn_NewGame : MonoBehaviour { //Splash New Game button script
    private GameObject loadingImg;
    public Texture btnTexture;
    public Texture btnTextureOV;
    public AudioClip soundhover;
    public AudioClip beep;

    public virtual void Awake()
    {
        loadingImg = ((Component)((Component)Camera.main).transform.FindChild("LoadingImg")).gameObject;
    }

    public virtual void Start()
    {
        renderer.material.mainTexture = btnTexture;
    }

    public virtual void OnMouseEnter()
    {
        audio.PlayOneShot(soundhover);
        renderer.material.mainTexture = btnTextureOV;
    }

    public virtual void OnMouseExit()
    {
        renderer.material.mainTexture = btnTexture;
    }

    public virtual System.Collections.IEnumerator OnMouseUp()
    {
        audio.PlayOneShot(beep);
        renderer.material.mainTexture = btnTexture;
        // Resetting unlockLevel to 1 relocks every level button above the first, since each
        // unlocks only when unlockLevel is at least its btnLevelNum.
        PlayerPrefs.SetInt("unlockLevel", 1);
        PlayerPrefs.SetInt("trackNum", 1);
        // The parent moves 0.2 per pass here, half the Continue button's step; LoadingImg moves
        // 0.2 while its x is below 0.
        while (true)
        {
            float s;
            float a = s = ((Component)transform.parent).transform.localPosition.x + 0.2f;
            Vector3 t;
            Vector3 tmp_0 = t = ((Component)transform.parent).transform.localPosition;
            float v;
            tmp_0.x = v = a;
            Vector3 w;
            ((Component)transform.parent).transform.localPosition = w = tmp_0;
            if (!(loadingImg.transform.localPosition.x >= 0))
            {
                float z;
                float g = z = loadingImg.transform.localPosition.x + 0.2f;
                Vector3 ac;
                Vector3 ai;
                Vector3 tmp_2 = ai = ac = loadingImg.transform.localPosition;
                float as_cast;
                ai.x = as_cast = g;
                loadingImg.transform.localPosition = ai;
            }
            else
            {
                ((Component)((Preload)(object)((Component)Camera.main).GetComponent(typeof(Preload))).progText).gameObject.active = true;
                // readyToRun is checked only after LoadingImg has reached x 0, so the slide-in
                // always finishes before the load.
                if (((Preload)(object)((Component)Camera.main).GetComponent(typeof(Preload))).readyToRun)
                {
                    break;
                }
            }
            yield return new WaitForSeconds(0.04f);
        }
        // Track 1's scene is its trackNum plus Game.offsetLevelNum, as Continue and the level
        // buttons load it.
        Application.LoadLevel(1 + Game.offsetLevelNum);
        yield break;
    }


    public virtual void Main() { }
}
