using UnityEngine;

[System.Serializable] public class CrashController : MonoBehaviour {
	
	private SoundController soundController;
	private Car car;
	
	new public void OnCollisionEnter(Collision collInfo){
		if(enabled && soundController){ // only if enabled
			// Volume scales with impact speed, at 1% per unit up to a maximum of 1.
			double	volume = Mathf.Clamp01(collInfo.relativeVelocity.magnitude * 0.01f);
			if(collInfo.contacts.Length > 0){
				// only if not front or rear collision!
				if(car.tf.position.y - collInfo.contacts[0].point.y > 0.5f) return;
				
				// dot Normal 0 == same
				volume *= Mathf.Clamp01(0.3f + Mathf.Abs(Vector3.Dot(collInfo.relativeVelocity.normalized, collInfo.contacts[0].normal)));
				
				if(car.fx_spark != null){
					var crashPointFX = (GameObject)Instantiate(car.fx_spark, collInfo.contacts[0].point, Quaternion.identity);
					Destroy(crashPointFX, 1);
				}
				soundController.Crash(volume);
			}
		}
	}
	
	void Start() { Main(); }
	
	/// <summary>
	/// Unity does not call Main on its own, so Start calls it; until then soundController and car
	/// stay null.
	/// </summary>
	new public void Main(){
		soundController = (SoundController)transform.root.GetComponent(typeof(SoundController));
		car = (Car)transform.GetComponent(typeof(Car));
	}
}
