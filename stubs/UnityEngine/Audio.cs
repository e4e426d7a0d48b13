// Stand-in for the game engine (UnityEngine): plain keepers of audio state (nothing is heard).
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public AudioClip lastPlayed;   // host: what this source played last
		public bool isPlaying;
		public bool loop;
		public float volume = 1f;
		public float lastVolume;       // host: the volume scale of the last one-shot

		public void Play() { lastPlayed = clip; isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { lastPlayed = clip; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { lastPlayed = clip; lastVolume = volumeScale; }

		// As the engine does: a temporary "One shot audio" object plays the clip and goes after a second.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			GameObject g = new GameObject("One shot audio");
			g.transform.position = position;
			AudioSource s = g.AddComponent<AudioSource>();
			s.clip = clip;
			s.Play();
			Destroy(g, 1f);
		}
	}

	public static class AudioListener
	{
		public static bool pause { get; set; }
		public static float volume { get; set; } = 1f;
	}
}
