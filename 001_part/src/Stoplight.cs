using UnityEngine;
using System.Collections;

/// <summary>
/// Start lights of a race: the flag girl, then red, red and green a second apart. Lights among
/// the children take each colour.
/// </summary>
public class Stoplight : MonoBehaviour {

	[HideInInspector] public bool isFlagGirlActive=false;
	// Set when the countdown starts and left set, so it runs once per race.
	[HideInInspector] public bool isActive=false;
	[HideInInspector] public string lightState="off";


	public void startFlagGirl() {
		isFlagGirlActive=true;
		print("Stoplight: flag girl raises the flag");
	}

	/// <summary>
	/// Red at 0 s, red at 1 s, green at 2 s; ends at green.
	/// </summary>
	public IEnumerator startCountdown() {
		isActive=true;
		setLight("red", Color.red);
		yield return new WaitForSeconds(1);
		setLight("red", Color.red);
		yield return new WaitForSeconds(1);
		setLight("green", new Color(0,1,0));
	}

	void setLight(string state, Color clr) {
		lightState=state;
		print("Stoplight: "+state);
		foreach (Light l in GetComponentsInChildren(typeof(Light))) {
			l.color=clr;
		}
	}

}
