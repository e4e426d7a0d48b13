/*
 * Main-menu button whose Start shows btnTexture, so it begins unhighlighted. Hover plays snd_Hover
 * and swaps in btnTextureOV, exit restores btnTexture, and release only plays snd_MouseUp without
 * changing scene or state.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class menu_btn_Continue : MonoBehaviour { //Main Menu Continue Button script
    public Texture btnTexture;
    public Texture btnTextureOV;
    public AudioClip snd_Hover;
    public AudioClip snd_MouseUp;

    public virtual void Start()
    {
        renderer.material.mainTexture = btnTexture;
    }
    
    public virtual void OnMouseEnter()
    {
        audio.PlayOneShot(snd_Hover);
        renderer.material.mainTexture = btnTextureOV;
    }
    
    public virtual void OnMouseExit()
    {
        renderer.material.mainTexture = btnTexture;
    }
    
    public virtual void OnMouseUp()
    {
        audio.PlayOneShot(snd_MouseUp);
    }
    
    public virtual void Main() { }
}
