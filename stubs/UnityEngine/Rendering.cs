// Stand-in for the game engine (UnityEngine): plain keepers of rendering state (nothing is drawn).
using System;

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Material() { name = ""; }
		public Material(string name) { this.name = name; }
	}

	public class Texture : Object
	{
		internal int w, h;
		public int width { get { return w; } }
		public int height { get { return h; } }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { w = width; h = height; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] mats = new Material[] { new Material("Default-Diffuse") };
		bool instanced;

		// The renderer's own copies of its materials, made on first use as the engine does.
		void Instance()
		{
			if (instanced) return;
			for (int i = 0; i < mats.Length; i++)
				if (mats[i] != null)
				{
					Material m = (Material)mats[i].CloneAsset();
					m.name = mats[i].name + " (Instance)";
					mats[i] = m;
				}
			instanced = true;
		}

		public Material material
		{
			get { Instance(); return mats.Length > 0 ? mats[0] : null; }
			set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; instanced = false; }
		}

		public Material[] materials
		{
			get { Instance(); return (Material[])mats.Clone(); }
			set { mats = value == null ? new Material[0] : (Material[])value.Clone(); instanced = false; }
		}

		public Material sharedMaterial
		{
			get { return mats.Length > 0 ? mats[0] : null; }
			set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; instanced = false; }
		}

		protected internal override void OnCopied() { instanced = false; }
	}

	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		/// <summary>
		/// In Unity these are properties that return copies of the arrays. Here they are plain
		/// fields, so changes to a returned array reach the mesh directly.
		/// </summary>
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector4[] tangents = new Vector4[0];
		public int[] triangles = new int[0];
		public Color[] colors = new Color[0];
		public Vector2[] uv = new Vector2[0];

		public Mesh() { }

		public void Clear()
		{
			vertices = new Vector3[0]; normals = new Vector3[0]; tangents = new Vector4[0];
			triangles = new int[0]; colors = new Color[0]; uv = new Vector2[0];
		}
	}

	public class MeshFilter : Component
	{
		Mesh m;
		public Mesh mesh { get { if (m == null) m = new Mesh(); return m; } set { m = value; } }
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float depth;

		public static Camera main
		{
			get
			{
				foreach (GameObject g in Engine.SceneObjects)
				{
					if (g.tag != "MainCamera" || !g.activeInHierarchy) continue;
					Camera c = g.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		// A ray from the camera through a screen point (pixels, origin bottom left).
		public Ray ScreenPointToRay(Vector3 position)
		{
			float tanHalf = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float aspect = (float)Screen.width / Screen.height;
			float nx = 2f * position.x / Screen.width - 1f;
			float ny = 2f * position.y / Screen.height - 1f;
			Vector3 dir = transform.rotation * new Vector3(nx * tanHalf * aspect, ny * tanHalf, 1f);
			// Unity starts this ray on the near clip plane, but this stub starts it at the
			// camera's position.
			return new Ray(transform.position, dir.normalized);
		}

		// The screen point (pixels, origin bottom left) where a world point shows; z is its depth in
		// front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			float tanHalf = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float aspect = (float)Screen.width / Screen.height;
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3((local.x / (local.z * tanHalf * aspect) + 1f) * 0.5f * Screen.width,
				(local.y / (local.z * tanHalf) + 1f) * 0.5f * Screen.height, local.z);
		}
	}

	public static class RenderSettings
	{
		public static Color fogColor { get; set; } = Color.grey;
		public static float fogEndDistance { get; set; } = 300f;
	}

	public class ParticleEmitter : Component
	{
		public Vector3 localVelocity;
		public Vector3 worldVelocity;
		public float maxEmission = 10f, minEmission = 10f;
		public float maxEnergy = 3f, minEnergy = 3f;
		public float maxSize = 1f, minSize = 1f;
		public int emitCount;

		/// <summary>
		/// Only counts the calls. Unlike Unity's legacy emitter, it creates no particle.
		/// </summary>
		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color) { emitCount++; }
	}

	public class InteractiveCloth : Component
	{
		public bool isTeared;
		public float tearFactor;
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class GUIText : Behaviour
	{
		public string text = "";
		Material mat;
		public Material material { get { if (mat == null) mat = new Material("Font Material"); return mat; } }
		protected internal override void OnCopied() { if (mat != null) mat = (Material)mat.CloneAsset(); }
	}

	public class GUITexture : Behaviour
	{
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Texture texture;
	}
}
