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
		GUITexture tex = GetComponent<GUITexture>();
		if (tex == null)
			tex = gameObject.AddComponent<GUITexture>();
		// GUITexture positions are in viewport space: centred with scale 1 covers the screen.
		transform.position = new Vector3(0.5f, 0.5f, 1000f);
		transform.localScale = Vector3.one;
		float t = 0f;
		while (t < time)
		{
			color.a = fadeIn ? 1f - t / time : t / time;
			tex.color = color;
			yield return null;
			t += Time.deltaTime;
		}
		color.a = fadeIn ? 0f : 1f;
		tex.color = color;
		if (!fadeIn)
			Application.LoadLevel(Application.loadedLevel);
		Destroy(gameObject);
	}
}
