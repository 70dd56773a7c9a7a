// Stand-in for UnityEngine rendering: Renderer, MeshRenderer, Material, Mesh, MeshFilter, Texture2D, Font (values held, nothing drawn).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] mats = { new Material() };
		bool own;
		// As in Unity, the renderer's own copies of its materials, made on first use.
		public Material[] materials
		{
			get { if (!own) { mats = mats.Select(m => m == null ? null : m.Copy()).ToArray(); own = true; } return mats; }
			set { mats = value; own = true; }
		}
		internal override void OnCloned(Dictionary<Object, Object> map) { own = false; }
	}
	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		public Color color = Color.white;
		public Vector2 mainTextureOffset;
		internal Material() { }
		internal Material Copy() { return (Material)MemberwiseClone(); }
		public void SetTextureOffset(string propertyName, Vector2 offset) { if (propertyName == "_MainTex") mainTextureOffset = offset; }
	}

	public sealed class Mesh : Object
	{
		Vector3[] v = new Vector3[0];
		Vector2[] u = new Vector2[0];
		int[] t = new int[0];
		BoneWeight[] w = new BoneWeight[0];
		public Vector3[] vertices { get { return (Vector3[])v.Clone(); } set { v = (Vector3[])value.Clone(); RecalculateBounds(); } }
		public Vector2[] uv { get { return (Vector2[])u.Clone(); } set { u = (Vector2[])value.Clone(); } }
		public int[] triangles { get { return (int[])t.Clone(); } set { t = (int[])value.Clone(); } }
		public Bounds bounds;
		public BoneWeight[] boneWeights { get { return (BoneWeight[])w.Clone(); } set { w = (BoneWeight[])value.Clone(); } }
		/// <summary>
		/// This stub computes no normals, whereas Unity's RecalculateNormals fills them from the
		/// triangles.
		/// </summary>
		public void RecalculateNormals() { }
		public void RecalculateBounds()
		{
			bounds = v.Length == 0 ? new Bounds() : new Bounds(v[0], Vector3.zero);
			foreach (var p in v) bounds.Encapsulate(p);
		}
		internal Mesh Copy() { return (Mesh)MemberwiseClone(); }
	}

	public struct BoneWeight { public float weight1; }

	public sealed class MeshFilter : Component
	{
		Mesh m;
		bool own;
		public Mesh sharedMesh { get { return m; } set { m = value; own = false; } }
		// As in Unity, the filter's own copy of its mesh, made on first use.
		public Mesh mesh
		{
			get { if (!own) { m = m == null ? new Mesh() : m.Copy(); own = true; } return m; }
			set { m = value; own = true; }
		}
		internal override void OnCloned(Dictionary<Object, Object> map) { own = false; }
	}

	public sealed class Texture2D : Object
	{
		internal byte[] data;
		/// <summary>
		/// This stub ignores the size, whereas Unity creates a texture of that width and height.
		/// </summary>
		public Texture2D(int width, int height) { }
		/// <summary>
		/// This stub keeps the bytes without decoding them and always returns true; Unity decodes
		/// PNG or JPG data and returns false when it cannot.
		/// </summary>
		public bool LoadImage(byte[] data) { this.data = data; return true; }
	}

	public sealed class Font : Object { }
}
