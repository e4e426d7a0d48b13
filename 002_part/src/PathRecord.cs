/*
 * Records the object's path. Each time the object is more than SepDist units from the last
 * recorded point, it stores a Point and drops a collider-less sphere marker. Releasing P logs
 * every point as a line of C#-like source text.
 */
using UnityEngine;

// CLASS TO RECORD paths. use to get the path points. path points are serialized into Game.cs code

[System.Serializable] public class PathRecord : MonoBehaviour {
private Transform Obj;
private int SepDist = 12;
public System.Collections.Generic.List<Point> points = new System.Collections.Generic.List<Point>();
private Point prevPoint;

	new public void Start () {
	    print("START PATH RECORD");
		Obj = transform;
		prevPoint = new Point(Obj.transform.position, Obj.transform.rotation);
	}
	
	new public void Update () {
		
		var dist = (Obj.transform.position - prevPoint.position).magnitude;
		// Points end up more than 12 units apart, measured from the last recorded one.
		if(dist > SepDist){
			points.Add(new Point(Obj.transform.position, Obj.transform.rotation));
			prevPoint = new Point(Obj.transform.position, Obj.transform.rotation);
			var marker = GameObject.CreatePrimitive(PrimitiveType.Sphere);
			marker.collider.enabled = false;
			marker.transform.position = Obj.transform.position;
		}
			
		if(Input.GetKeyUp("p")){ 
			var str = "";
			foreach(var g in points){
				str += "points.Push(new Point( Vector3"+g.position+", Quaternion"+g.rotation+"));\n";
			}
			Debug.Log(str);
		}
	}
}

/// <summary>
/// A plain position and rotation pair.
/// </summary>
[System.Serializable] public class Point {
	public Vector3 position = Vector3.zero;
	public Quaternion rotation;
	
	public Point(Vector3 _pos, Quaternion _rot){
		position = _pos;
		rotation = _rot;
	}
}
