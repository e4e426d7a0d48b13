using UnityEngine;

public struct GlassMark
{
	public Color[] markTexture;
	
	public GlassMark(Color[] p_markTexture)
	{
		this.markTexture=p_markTexture;
	}
}

public class GlassManager : MonoBehaviour
{
	/// <summary>
	/// Static so every glass piece shares a single audio cooldown; the value counts down each frame
	/// and can go below 0.
	/// </summary>
	static public float timeToPlayAudio=0;
	
	void Start()
	{
		timeToPlayAudio=0;//reset time to play after level loads
	}
	
	void Update()
	{
		timeToPlayAudio-=Time.deltaTime;//count the timer down
	}
}
