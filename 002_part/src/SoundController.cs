using UnityEngine;

/// <summary>
/// The car's engine, skid and crash sounds. Car calls init() only when someone is in the car, so
/// parked cars stay silent until then.
/// </summary>
[System.Serializable] public class SoundController : MonoBehaviour {
	public AudioClip engineClip;
	public AudioClip skidClip;
	public AudioClip crashClip;
	public float engineVolume = 0.5f;
	
	private AudioSource engineSource;
	private AudioSource skidSource;
	private AudioSource crashSource;
	private bool skidPlaying = false;
	private float lastSkidTime = 0;
	
	/// <summary>
	/// Adds the three audio sources and starts the looping engine sound; a second call does nothing.
	/// </summary>
	public void init(){
		if(engineSource != null) return;
		engineSource = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
		engineSource.clip = engineClip;
		engineSource.loop = true;
		engineSource.volume = engineVolume;
		if(engineClip) engineSource.Play();
		skidSource = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
		skidSource.clip = skidClip;
		skidSource.loop = true;
		crashSource = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
	}
	
	/// <summary>
	/// Car calls this each frame a wheel skids, with a volume from 0 to 1; the skid sound stops a
	/// tenth of a second after the last call.
	/// </summary>
	public void Skid(float volume){
		if(skidSource == null || !skidClip) return;
		skidSource.volume = volume;
		lastSkidTime = Time.time;
		if(!skidPlaying){
			skidSource.Play();
			skidPlaying = true;
		}
	}
	
	/// <summary>
	/// Plays the crash clip once at the given volume (0 to 1).
	/// </summary>
	public void Crash(double volume){
		if(crashSource == null || !crashClip) return;
		crashSource.PlayOneShot(crashClip, (float)volume);
	}
	
	public void Update(){
		if(skidPlaying && Time.time - lastSkidTime > 0.1f){
			skidSource.Stop();
			skidPlaying = false;
		}
	}
}
