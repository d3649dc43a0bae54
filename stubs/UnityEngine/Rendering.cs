// Stand-in for UnityEngine's renderers and materials: Renderer, MeshRenderer, SkinnedMeshRenderer, Material, Shader,
// Mesh, MeshFilter, Light, Projector, RenderSettings. State only; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		public Shader(string name) { this.name = name; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Shader shader;

		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source)
		{
			name = source.name;
			foreach (KeyValuePair<string, object> kv in source.props) props[kv.Key] = kv.Value;
			shader = source.shader;
		}
		// Unity 4: a material from shader source text; the text's quoted name names the shader
		public Material(string contents)
		{
			string n = contents;
			int a = contents.IndexOf('"'), b = a >= 0 ? contents.IndexOf('"', a + 1) : -1;
			if (b > a) n = contents.Substring(a + 1, b - a - 1);
			shader = new Shader(n);
			name = "";
		}
		T Get<T>(string p, T def) { object o; return props.TryGetValue(p, out o) && o is T ? (T)o : def; }

		public Color color { get { return Get("_Color", Color.white); } set { props["_Color"] = value; } }
		public Texture mainTexture { get { Texture t = Get<Texture>("_MainTex", null); return t != null ? t : null; } set { props["_MainTex"] = value; } }
		public Vector2 mainTextureOffset { get { return Get("_MainTex_Offset", Vector2.zero); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return Get("_MainTex_Scale", Vector2.one); } set { props["_MainTex_Scale"] = value; } }

		public void SetTextureOffset(string p, Vector2 o) { props[p + "_Offset"] = o; }
		/// <summary>
		/// Always true here, and nothing is bound for drawing; Unity returns false when the pass
		/// cannot be used.
		/// </summary>
		public bool SetPass(int pass) { return true; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class Renderer : Component
	{
		Material[] m_shared = new Material[0];
		[NonSerialized] bool[] instanced = new bool[0]; // a clone starts on the shared materials, as in Unity
		public bool enabled = true;

		bool[] Instanced() { if (instanced.Length != m_shared.Length) Array.Resize(ref instanced, m_shared.Length); return instanced; }
		public Material sharedMaterial
		{
			get { return m_shared.Length > 0 ? m_shared[0] : null; }
			set { if (m_shared.Length == 0) SetShared(new[] { value }); else { m_shared[0] = value; Instanced()[0] = false; } }
		}
		void SetShared(Material[] value) { m_shared = value != null ? (Material[])value.Clone() : new Material[0]; instanced = new bool[m_shared.Length]; }
		// as Unity: reading material gives this renderer its own copy, "(Instance)"
		Material Instance(int i)
		{
			if (!Instanced()[i] && m_shared[i] != null)
			{
				Material m = new Material(m_shared[i]);
				m.name = m_shared[i].name + " (Instance)";
				m_shared[i] = m;
				instanced[i] = true;
			}
			return m_shared[i];
		}
		public Material material
		{
			get { return m_shared.Length > 0 ? Instance(0) : null; }
			set { sharedMaterial = value; if (m_shared.Length > 0) Instanced()[0] = true; }
		}
		public Material[] materials
		{
			get { for (int i = 0; i < m_shared.Length; i++) Instance(i); return (Material[])m_shared.Clone(); }
			set { SetShared(value); for (int i = 0; i < instanced.Length; i++) instanced[i] = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Transform[] bones = new Transform[0];
		public bool updateWhenOffscreen;
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	/// <summary>
	/// An empty class here, while Unity's Projector carries a material, a field of view and clip
	/// planes.
	/// </summary>
	public class Projector : Behaviour
	{
	}

	public static class RenderSettings
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
	}
}
