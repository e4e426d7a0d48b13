// Stand-in for the outside FPS kit's PainFade script: flashes a colour on its GUITexture, fades it out, removes itself.
using System.Collections;
using UnityEngine;

public class PainFade : MonoBehaviour
{
	public void FadeIn(Color color, float time)
	{
		StartCoroutine(Fade(color, time));
	}

	IEnumerator Fade(Color color, float time)
	{
		GUITexture tex = GetComponent<GUITexture>();
		if (tex == null)
			tex = gameObject.AddComponent<GUITexture>();
		float startAlpha = color.a;
		float t = 0f;
		while (t < time)
		{
			color.a = startAlpha * (1f - t / time);
			tex.color = color;
			yield return null;
			t += Time.deltaTime;
		}
		color.a = 0f;
		tex.color = color;
		Destroy(gameObject);
	}
}
