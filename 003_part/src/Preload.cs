using UnityEngine;

/// <summary>
/// On the main camera in "Splash": watches the saved track's stream progress, shows it in
/// progText and sets readyToRun at 100%, which the splash and level buttons wait for.
/// </summary>
public class Preload : MonoBehaviour {

	// Sponsor site; when set, the Full Version button opens it instead of its own site.
	public static object sponsor=null;

	public GUIText progText;
	[HideInInspector] public bool readyToRun=false;


	public virtual void Awake()
	{
		if (!progText && (bool)GameObject.Find("progText"))
		{
			progText = (GUIText)GameObject.Find("progText").GetComponent(typeof(GUIText));
		}
	}

	public virtual void Start()
	{
		// Hidden until a button is clicked (the buttons find it in their Awake, before this).
		if (progText) progText.gameObject.active = false;
	}

	public virtual void Update()
	{
		if (readyToRun) return;
		int trackNum = PlayerPrefs.GetInt("trackNum");
		if (trackNum == 0) trackNum = 1;
		float progress = Application.GetStreamProgressForLevel(trackNum + Game.offsetLevelNum);
		if (progText) progText.text = Mathf.Floor(progress * 100) + "%";
		readyToRun = progress == 1;
	}

}
