using UnityEngine;

public partial class CarCam : MonoBehaviour {
	
	/// <summary>
	/// Makes the event camera (inactive, drawn over the main camera, no AudioListener) and keeps
	/// it in the static eventCam.
	/// </summary>
	public void createEventCam(){
		GameObject eventCamObj = new GameObject("EventCam");
		eventCam = (Camera)eventCamObj.AddComponent(typeof(Camera));
		eventCam.depth = Camera.main.depth + 1;
		eventCamObj.SetActive(false);
	}
}
