// Stand-in for the outside FPS kit's LevelLoadFade script: fades a full-screen GUITexture in from a colour, or out to it and reloads the level.
using System.Collections;
using UnityEngine;

public class LevelLoadFade : MonoBehaviour
{
	public void FadeAndLoadLevel(Color color, float time, bool fadeIn)
	{
		StartCoroutine(Fade(color, time, fadeIn));
	}

	IEnumerator Fade(Color color, float time, bool fadeIn)
	{
		// GUITexture positions are in viewport space: centred with scale 1 covers the screen.
		transform.position = new Vector3(0.5f, 0.5f, 1000f);
		transform.localScale = Vector3.one;
		// The load and the removal both happen at the end of the frame the fade ends in.
		IEnumerator fade = PainFade.Fade(this, color, time, fadeIn ? 1f : 0f, fadeIn ? 0f : 1f);
		while (fade.MoveNext())
			yield return fade.Current;
		if (!fadeIn)
			Application.LoadLevel(Application.loadedLevel);
	}
}
