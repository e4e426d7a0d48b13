/*
 * Stores skid-mark cross-sections in a ring buffer of maxMarks slots and turns them into one mesh.
 * AddSkidMark records a section linked to a previous section's index, where -1 starts a new strip,
 * and returns its own index for the next call to link to. LateUpdate rebuilds the whole mesh, one
 * quad per linked section, only in frames after a mark was added.
 */
using UnityEngine;

/// <summary>
/// One cross-section of a trail; posl and posr are its edge points and lastIndex is the unwrapped
/// index of the section before it, or -1.
/// </summary>
public class markSection{
	public Vector3 pos = Vector3.zero;
	public Vector3 normal = Vector3.zero;
	public float intensity = 0;
	public Vector3 posl = Vector3.zero;
	public Vector3 posr = Vector3.zero;
	public Vector4 tangent = Vector3.zero;
	public int lastIndex = 0;
}

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]


[System.Serializable] public class Meshtrail : MonoBehaviour {
	public int maxMarks = 1024;
	public float groundOffset = 0.02f;
	public float minDistance = 0.1f;
	private int indexShift = 0;
	private int numMarks = 0;
	private Mesh mesh;
	private int cframe = 0;
	private markSection[] skidmarks;
	private bool updated = false;
	
	new public void Awake() {
		
		this.mesh = (this.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
		this.skidmarks = new markSection[this.maxMarks];
		for(var i=0;i<this.maxMarks;i++) this.skidmarks[i] = new markSection();
		if ((this.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh == null) { 
			(this.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh = new Mesh();
		}
	}
	
	/// <summary>
	/// Intensity is capped at 1 and a negative value stores nothing. The slot is numMarks mod
	/// maxMarks, so with 1024 slots the mark numbered 1029 overwrites slot 5.
	/// </summary>
	new public int AddSkidMark(Vector3 pos, Vector3 normal, float intensity, int lastIndex, float markWidth){
		if(intensity > 1) intensity = 1;
		if (intensity < 0)	{
			return -1;
		}
		var curMark = this.skidmarks[this.numMarks % this.maxMarks] as markSection;
		curMark.pos = pos + normal * this.groundOffset;
		curMark.normal = normal;
		curMark.intensity = intensity;
		curMark.lastIndex = lastIndex;

		if (lastIndex != -1) {
			var old = this.skidmarks[lastIndex % this.maxMarks] as markSection;
			var dir = (curMark.pos - old.pos);
			// The edge direction is perpendicular to both travel and surface normal, and each edge
			// lies half the width from the centre.
			var nor = Vector3.Cross(dir, normal).normalized;
			curMark.posl = curMark.pos+nor*markWidth*0.5f;
			curMark.posr = curMark.pos-nor*markWidth*0.5f;
			curMark.tangent = new Vector4(nor.x,nor.y,nor.z,1);
			// When the previous section began its strip it has no edges yet, so it takes the new
			// section's tangent and edge points.
			if (old.lastIndex == -1) {
				old.tangent = curMark.tangent; 
				old.posl = curMark.pos+nor*markWidth*0.5f;
				old.posr = curMark.pos-nor*markWidth*0.5f;
			}
		}

		this.numMarks++;
		this.updated = true;
		return this.numMarks - 1;
	}
	
	new public void LateUpdate (){
		if (!this.updated) {
			return;
		}
		this.updated = false;
		
		this.mesh.Clear();

		var realMarks = 0;		
		for(var i=0;i<this.numMarks && i<this.maxMarks;i++){
			if(this.skidmarks[i].lastIndex == -1) continue;
			// Skips sections whose predecessor index is at or below numMarks - maxMarks, e.g. up
			// to 6 with 1030 marks and 1024 slots, as that slot may already hold a newer mark.
			if(this.skidmarks[i].lastIndex <= this.numMarks-this.maxMarks) continue;
			realMarks += 1;
		}

		var tvertices = new Vector3[realMarks*4];
		var tnormals = new Vector3[realMarks*4];
		var ttangents = new Vector4[realMarks*4];
		var tcolors = new Color[realMarks*4];
		var tuvs = new Vector2[realMarks*4];
		var ttriangles = new int[realMarks*6];
		
		realMarks = 0;		
		for(var i=0; i<this.numMarks && i<this.maxMarks; i++){
			if (this.skidmarks[i].lastIndex == -1)	continue;

			if(this.skidmarks[i].lastIndex <= this.numMarks-this.maxMarks) continue;
			
			
			var curMark = this.skidmarks[i] as markSection;
			var lastMark = this.skidmarks[curMark.lastIndex % this.maxMarks] as markSection;

			tvertices[realMarks*4+0] = lastMark.posl;
			tvertices[realMarks*4+1] = lastMark.posr;
			tvertices[realMarks*4+2] = curMark.posl;
			tvertices[realMarks*4+3] = curMark.posr;


			tnormals[realMarks*4+0] = lastMark.normal;
			tnormals[realMarks*4+1] = lastMark.normal;
			tnormals[realMarks*4+2] = curMark.normal;
			tnormals[realMarks*4+3] = curMark.normal;

			ttangents[realMarks*4+0] = lastMark.tangent;
			ttangents[realMarks*4+1] = lastMark.tangent;
			ttangents[realMarks*4+2] = curMark.tangent;
			ttangents[realMarks*4+3] = curMark.tangent;

			
			// Intensity travels in vertex alpha; rgb stays black.
			tcolors[realMarks*4+0] = new Color(0, 0, 0, lastMark.intensity);
			tcolors[realMarks*4+1] = new Color(0, 0, 0, lastMark.intensity);
			tcolors[realMarks*4+2] = new Color(0, 0, 0, curMark.intensity);
			tcolors[realMarks*4+3] = new Color(0, 0, 0, curMark.intensity);
			
			tuvs[realMarks*4+0] = new Vector2(0, 0);
			tuvs[realMarks*4+1] = new Vector2(1, 0);
			tuvs[realMarks*4+2] = new Vector2(0, 1);
			tuvs[realMarks*4+3] = new Vector2(1, 1);
			
			// Two triangles per quad, vertices (0,2,1) and (2,3,1) in that winding order.
			ttriangles[realMarks * 6 + 0] = realMarks*4+0;
			ttriangles[realMarks * 6 + 2] = realMarks*4+1;
			ttriangles[realMarks * 6 + 1] = realMarks*4+2;
			ttriangles[realMarks * 6 + 3] = realMarks*4+2;
			ttriangles[realMarks * 6 + 5] = realMarks*4+1;
			ttriangles[realMarks * 6 + 4] = realMarks*4+3;

			realMarks += 1;
		}
		// Vertices go in before triangles because Unity rejects triangle indices beyond the
		// current vertex count.
		this.mesh.vertices = tvertices;
		this.mesh.normals = tnormals;
		this.mesh.tangents = ttangents;
		this.mesh.triangles = ttriangles;
		this.mesh.colors = tcolors;
		this.mesh.uv = tuvs;

	}
}
