// Stand-in for the outside FPS kit's HealthText script: shows healthGui as a whole number in its GUIText.
using UnityEngine;

[RequireComponent(typeof(GUIText))]
public class HealthText : MonoBehaviour
{
	public float healthGui;
	public Color textColor = Color.white;

	void Start()
	{
		// Set once, so the red/yellow FPSPlayer gives at low health stays.
		guiText.material.color = textColor;
	}

	void Update()
	{
		guiText.text = Mathf.RoundToInt(healthGui).ToString();
	}
}
