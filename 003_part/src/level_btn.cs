/*
 * Level-select button that responds only once the saved unlockLevel reaches its btnLevelNum. Awake
 * caches the main camera's LoadingImg child, its own lock child and, if one exists, a progText
 * label; Start reads the unlock progress and, when it is too low, darkens the button and shows the
 * lock. Hover and exit change the material brightness. A click runs a coroutine that moves the
 * parent group aside, shows streaming progress and, once the camera's Preload reports readyToRun,
 * saves trackNum and loads scene btnLevelNum plus Game.offsetLevelNum.
 */
using Boo.Lang.Runtime;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class level_btn : MonoBehaviour { //Level Button script
    /// <summary>
    /// 1-based level index; with a Game.offsetLevelNum of 2, level 3 loads scene 5.
    /// </summary>
    public int btnLevelNum = (int)1;

    [HideInInspector]
    public GUIText progText;

    private GameObject loadingImg;
    public AudioClip snd_Hover;
    public AudioClip snd_MouseUp;
    public bool isActive;
    /// <summary>
    /// Idle grey level; the same value fills the r, g and b channels.
    /// </summary>
    public float br = 0.5f;
    private int unlockLevel;
    private int trackNum = 1;
    private GameObject lockImg;

    public virtual void Awake()
    {
        loadingImg = ((Component)((Component)Camera.main).transform.FindChild("LoadingImg")).gameObject;
        lockImg = ((Component)transform.FindChild("lock")).gameObject;
        if ((bool)GameObject.Find("progText"))
        {
            progText = (GUIText)(object)GameObject.Find("progText").GetComponent(typeof(GUIText));
        }
    }

    public virtual void Start()
    {
        renderer.material.color = new Color(br, br, br);
        // GetInt returns 0 for a key never saved, so on a fresh install every button with
        // btnLevelNum 1 or more stays locked.
        unlockLevel = PlayerPrefs.GetInt("unlockLevel");
        print(RuntimeServices.op_Addition("unlock Level=", unlockLevel));
        if (unlockLevel >= btnLevelNum)
        {
            isActive = true;
        }
        else
        {
            renderer.material.color = new Color(0.2f, 0.2f, 0.2f);
        }
        // The lock image is visible exactly when the button is inactive.
        lockImg.active = !isActive;
    }

    public virtual void OnMouseEnter()
    {
        // Locked buttons give no hover sound or highlight.
        if (!isActive)
        {
            return;
        }
        audio.PlayOneShot(snd_Hover);
        renderer.material.color = new Color(0.9f, 0.9f, 0.9f);
    }

    public virtual void OnMouseExit()
    {
        if (!isActive)
        {
            return;
        }
        renderer.material.color = new Color(br, br, br);
    }

    public virtual System.Collections.IEnumerator OnMouseUp()
    {
        if (!isActive)
        {
            yield break;
        }
        audio.PlayOneShot(snd_MouseUp);
        renderer.material.color = new Color(br, br, br);
        // Runs at least 59 passes (cAnim 1 to 59) of 0.04 s, about 2.4 s, then keeps going until
        // Preload.readyToRun is true, so the progress display stays up even when the level has
        // already streamed.
        for (int cAnim = 1; cAnim < 60 || !((Preload)(object)((Component)Camera.main).GetComponent(typeof(Preload))).readyToRun; cAnim++)
        {
            // Each pass sets the parent's local x to 999999, pushing the whole button group far
            // out of view while y and z are kept.
            int a = 999999;
            Vector3 b;
            Vector3 tmp_0 = b = ((Component)transform.parent).transform.localPosition;
            float tmp_1;
            b.x = tmp_1 = a;
            Vector3 tmp_2;
            ((Component)transform.parent).transform.localPosition = tmp_2 = b;
            ((Component)((Preload)(object)((Component)Camera.main).GetComponent(typeof(Preload))).progText).gameObject.active = true;
            // A LoadingImg parked at negative x is snapped to x 0; one already at or right of 0 is
            // left where it is.
            if (!(loadingImg.transform.localPosition.x >= 0))
            {
                int g = 0;
                Vector3 h;
                Vector3 tmp_3 = h = loadingImg.transform.localPosition;
                float tmp_4;
                h.x = tmp_4 = g;
                Vector3 tmp_5;
                loadingImg.transform.localPosition = tmp_5 = h;
            }
            // The progress shown is for this button's level.
            if (Application.GetStreamProgressForLevel(btnLevelNum + Game.offsetLevelNum) != 1)
            {
                float percLoaded = (float)0;
                // Progress in 0..1 is scaled to percent and floored, so 0.537 shows as 53%.
                percLoaded = Application.GetStreamProgressForLevel(btnLevelNum + Game.offsetLevelNum) * 100;
                progText.text = RuntimeServices.op_Addition(Mathf.Floor(percLoaded), "%");
            }
            else
            {
                progText.text = "100%";
            }
            yield return new WaitForSeconds(0.04f);
        }
        // Saving trackNum lets the splash Continue button load this same level later.
        trackNum = btnLevelNum;
        PlayerPrefs.SetInt("trackNum", trackNum);
        print(RuntimeServices.op_Addition("trackNum=", trackNum));
        print(RuntimeServices.op_Addition("Game.offsetLevelNum=", Game.offsetLevelNum));
        
        print(RuntimeServices.op_Addition("LOADING:", trackNum + Game.offsetLevelNum));
        Application.LoadLevel(trackNum + Game.offsetLevelNum);
        yield break;
    }

    public virtual void Main() { }
}
