// Stand-in for the outside FPS kit's PainFade script: flashes a colour on its GUITexture, fades it out, removes itself.
using System.Collections;
using UnityEngine;

public class PainFade : MonoBehaviour
{
	public void FadeIn(Color color, float time)
	{
		StartCoroutine(Fade(this, color, time, color.a, 0f));
	}

	// Steps the alpha of the owner's GUITexture from one value to another over the time, then removes the owner's object.
	internal static IEnumerator Fade(MonoBehaviour owner, Color color, float time, float from, float to)
	{
		GUITexture tex = owner.GetComponent<GUITexture>();
		if (tex == null)
			tex = owner.gameObject.AddComponent<GUITexture>();
		float t = 0f;
		while (t < time)
		{
			color.a = from + (to - from) * (t / time);
			tex.color = color;
			yield return null;
			t += Time.deltaTime;
		}
		color.a = to;
		tex.color = color;
		Destroy(owner.gameObject);
	}
}
