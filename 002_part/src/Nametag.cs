using UnityEngine;

/// <summary>
/// Sits on a car's "Nametag" child beside its TextMesh (NetCar writes the text). It takes the
/// team colour, and an enemy's tag shows for showTime seconds after a hit.
/// </summary>
[RequireComponent(typeof(TextMesh))]
[RequireComponent(typeof(MeshRenderer))]
[System.Serializable] public class Nametag : MonoBehaviour {
	public float showTime = 3;
	[HideInInspector] public string team = "";
	private float hideTime = 0;
	
	public void Start(){
		Car car = (Car)transform.root.GetComponent(typeof(Car));
		if(car != null && car.isEnemy) renderer.enabled = false;
	}
	
	public void assignTeam(string teamName){
		team = teamName;
		if(teamName == "red") renderer.material.color = Color.red;
		else if(teamName == "blue") renderer.material.color = Color.blue;
		else renderer.material.color = Color.white;
	}
	
	public void showEnemyTag(){
		renderer.enabled = true;
		hideTime = Time.time + showTime;
	}
	
	public void Update(){
		if(hideTime > 0 && Time.time >= hideTime){
			renderer.enabled = false;
			hideTime = 0;
		}
	}
}
