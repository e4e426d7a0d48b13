using UnityEngine;

/// <summary>
/// One piece of a boat's wake, dropped on the water by Car. It grows and fades, and destroys
/// itself after lifeTime seconds.
/// </summary>
[System.Serializable] public class WakeSeg : MonoBehaviour {
	public float lifeTime = 3;
	public float growRate = 1;
	public Color color = new Color(1, 1, 1, 0.5f);
	[HideInInspector] public Car owner;
	private float age = 0;
	private Vector3 startScale;
	
	public void Awake(){
		startScale = transform.localScale;
	}
	
	public void setParent(Car car){
		owner = car;
		Destroy(gameObject, lifeTime);
	}
	
	public void Update(){
		age += Time.deltaTime;
		transform.localScale = startScale * (1 + age * growRate);
		if(renderer){
			Color fade = color;
			fade.a = color.a * Mathf.Clamp01(1 - age / lifeTime);
			renderer.material.color = fade;
		}
	}
}
