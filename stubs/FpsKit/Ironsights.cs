// Stand-in for the outside FPS kit's Ironsights script: only the members FPSPlayer reads.
using UnityEngine;

public class Ironsights : MonoBehaviour
{
	public enum zoomType { both, hold, toggle }

	public zoomType zoomMode;
	public bool reloading;
}
