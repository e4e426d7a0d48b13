/*
 * Splash-screen Continue button that resumes the saved track. Start makes it clickable only when
 * the saved unlockLevel is above 0 and, on first run, stores trackNum 1 in PlayerPrefs. A click
 * runs a coroutine that, every 0.04 s, slides the parent group and the camera's LoadingImg to the
 * right until the image reaches x 0 and Preload reports readyToRun. It then loads gotoSceneNum if
 * that is set, or else the saved trackNum plus Game.offsetLevelNum.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class splash_btn_Continue : MonoBehaviour { //Splash Continue Button script
    public string parentSiteURL = "QuadaRia.example";
    private GameObject loadingImg;
    public Texture btnTexture;
    public Texture btnTextureOV;
    public AudioClip snd_Hover;
    public AudioClip snd_MouseUp;
    public bool isActive;
    public int gotoSceneNum;
    private int unlockLevel;
    private int trackNum = 1;

    public virtual void Awake()
    {
        loadingImg = ((Component)((Component)Camera.main).transform.FindChild("LoadingImg")).gameObject;
    }

    public virtual void Start()
    {
        renderer.material.mainTexture = btnTexture;
        // If the read throws, the fallback of 1 still lets the button become active.
        try {
            unlockLevel = PlayerPrefs.GetInt("unlockLevel");
        }
        catch (Exception e) {
            print(e.ToString());
            unlockLevel = (int)1;
        }
        // With nothing saved GetInt gives 0, so a fresh install shows the button greyed and
        // unclickable.
        if (unlockLevel > (int)0)
        {
            isActive = true;
        }
        else
        {
            renderer.material.color = Color.grey;
        }
        try {
            trackNum = PlayerPrefs.GetInt("trackNum");
        }
        catch (Exception e) {
            print(e.ToString());
        }
        // 0 means no track saved yet; storing 1 makes the first track the default for later loads.
        if (trackNum == (int)0)
        {
            trackNum = (int)(1);
            PlayerPrefs.SetInt("trackNum", trackNum);
            print("initialize trackNum for first time!");
        }
    }

    public virtual void OnMouseEnter()
    {
        if (!isActive)
        {
            return;
        }
        audio.PlayOneShot(snd_Hover);
        renderer.material.mainTexture = btnTextureOV;
    }

    public virtual void OnMouseExit()
    {
        if (!isActive)
        {
            return;
        }
        renderer.material.mainTexture = btnTexture;
    }

    public virtual System.Collections.IEnumerator OnMouseUp()
    {
        if (!isActive)
        {
            yield break;
        }
        print(RuntimeServices.op_Addition("ContinueBtn.OnMouseUp:  trackNum=", trackNum));
        print(RuntimeServices.op_Addition("ContinueBtn.OnMouseUp:  unlockLevel=", unlockLevel));
        audio.PlayOneShot(snd_MouseUp);
        renderer.material.mainTexture = btnTexture;
        // Each pass moves the parent 0.4 right and, while LoadingImg is left of 0, moves it 0.2
        // right; from x -1.0 the image needs about five passes.
        while (true)
        {
            float s;
            float a = s = ((Component)transform.parent).transform.localPosition.x + 0.4f;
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
                // The loop ends only once LoadingImg sits at or right of 0 and Preload.readyToRun
                // is true; until then the progress label stays shown.
                if (((Preload)(object)((Component)Camera.main).GetComponent(typeof(Preload))).readyToRun)
                {
                    break;
                }
            }
            yield return new WaitForSeconds(0.04f);
        }
        print(RuntimeServices.op_Addition("trackNum=", trackNum));
        print(RuntimeServices.op_Addition("Game.offsetLevelNum=", Game.offsetLevelNum));
        
        print(RuntimeServices.op_Addition("LOADING:", trackNum + Game.offsetLevelNum));
        // A nonzero gotoSceneNum overrides the saved track; 0 means resume the saved one.
        if (gotoSceneNum != 0) Application.LoadLevel(gotoSceneNum);
        else
        {
            // trackNum is read again so a value saved after Start is the one used.
            trackNum = PlayerPrefs.GetInt("trackNum");
            Application.LoadLevel(trackNum + Game.offsetLevelNum);
        }
        yield break;
    }


    public virtual void Main() { }
}
