/*
 * When a collider tagged Player enters, activates the activateObjs and deactivates the
 * disableObjs; a list is skipped if it is empty or its first entry is unset.
 */
using UnityEngine;

public class EnableDisableTrigger : MonoBehaviour {
	
	
	public GameObject[] activateObjs;
	public GameObject[] disableObjs;


	void Start () {
		
	}
	
	void OnTriggerEnter(Collider col) {
		if (col.tag!="Player") return;
		
		
		if (activateObjs.Length>0 && activateObjs[0]) {
			foreach (GameObject o in activateObjs) {
				o.SetActive(true);
			}
		}
		
		if (disableObjs.Length>0 && disableObjs[0]) {
			foreach (GameObject o in disableObjs) {
				o.SetActive(false);
			}
		}
		
	}
}
