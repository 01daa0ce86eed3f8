// Stand-in for the Unity engine (UnityEngine): rendering as plain state. Nothing is drawn: renderers,
// materials, textures, meshes and the render settings only hold what the game sets, so it can be read back.
// As in Unity, Renderer.material gives the renderer its own copy of its shared material on first use.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		bool m_Enabled = true;
		Material[] m_Materials = new Material[0];
		[NonSerialized] bool[] m_Instanced = new bool[0];

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				if (m_Materials.Length == 0) SetMaterials(new Material[] { value });
				else
				{
					m_Materials[0] = value;
					Instanced(0) = false;
				}
			}
		}

		public Material material
		{
			get
			{
				if (m_Materials.Length == 0) SetMaterials(new Material[] { new Material("Default-Diffuse") });
				return Instance(0);
			}
			set
			{
				sharedMaterial = value;
				Instanced(0) = true;
			}
		}

		public Material[] materials
		{
			get
			{
				Material[] result = new Material[m_Materials.Length];
				for (int i = 0; i < result.Length; i++) result[i] = Instance(i);
				return result;
			}
			set
			{
				SetMaterials(value);
				for (int i = 0; i < m_Instanced.Length; i++) m_Instanced[i] = true;
			}
		}

		void SetMaterials(Material[] value)
		{
			m_Materials = value != null ? (Material[])value.Clone() : new Material[0];
			m_Instanced = new bool[m_Materials.Length];
		}

		ref bool Instanced(int i)
		{
			if (m_Instanced.Length != m_Materials.Length) Array.Resize(ref m_Instanced, m_Materials.Length);
			return ref m_Instanced[i];
		}

		Material Instance(int i)
		{
			Material m = m_Materials[i];
			if (m != null && !Instanced(i))
			{
				m = new Material(m);
				m.name = m_Materials[i].name + " (Instance)";
				m_Materials[i] = m;
				Instanced(i) = true;
			}
			return m;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		Mesh m_Mesh;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
		/// <summary>
		/// Unlike Unity, which gives a renderer-owned duplicate of the shared mesh on first read
		/// (or makes a new mesh when none is set), this stub's mesh getter returns the same object
		/// as sharedMesh, possibly null, so edits through it also change every other user of that
		/// mesh.
		/// </summary>
		public Mesh mesh { get { return m_Mesh; } set { m_Mesh = value; } }
	}

	public sealed class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		Vector3[] m_Normals = new Vector3[0];
		Vector2[] m_UV = new Vector2[0];
		List<int[]> m_SubMeshes = new List<int[]> { new int[0] };

		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; } }
		public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = value != null ? (Vector3[])value.Clone() : new Vector3[0]; } }
		public Vector2[] uv { get { return (Vector2[])m_UV.Clone(); } set { m_UV = value != null ? (Vector2[])value.Clone() : new Vector2[0]; } }

		public int subMeshCount
		{
			get { return m_SubMeshes.Count; }
			set
			{
				while (m_SubMeshes.Count < value) m_SubMeshes.Add(new int[0]);
				if (value >= 0 && m_SubMeshes.Count > value) m_SubMeshes.RemoveRange(value, m_SubMeshes.Count - value);
			}
		}

		/// <summary>
		/// Unlike Unity, which logs an error and keeps the old triangles when an index points past
		/// the vertex array, this stub stores any indices as given.
		/// </summary>
		public void SetTriangles(int[] triangles, int submesh) { m_SubMeshes[submesh] = triangles != null ? (int[])triangles.Clone() : new int[0]; }

		internal override Object CloneShallow()
		{
			Mesh m = new Mesh();
			m.m_Vertices = m_Vertices;
			m.m_Normals = m_Normals;
			m.m_UV = m_UV;
			m.m_SubMeshes = new List<int[]>(m_SubMeshes);
			return m;
		}
	}

	public class Material : Object
	{
		Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

		// Host-side placeholder: a material with a name (Unity makes them from assets or shader source).
		public Material(string name) { this.name = name; }

		public Material(Material source)
		{
			name = source.name;
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
			m_Textures = new Dictionary<string, Texture>(source.m_Textures);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public void SetColor(string propertyName, Color color) { m_Colors[propertyName] = color; }
		public Color GetColor(string propertyName)
		{
			Color c;
			return m_Colors.TryGetValue(propertyName, out c) ? c : Color.white;
		}

		public void SetTexture(string propertyName, Texture texture) { m_Textures[propertyName] = texture; }
		public Texture GetTexture(string propertyName)
		{
			Texture t;
			return m_Textures.TryGetValue(propertyName, out t) ? t : null;
		}

		/// <summary>
		/// The scale is dropped in this stub; Unity stores it on the material as the texture's
		/// tiling for that property.
		/// </summary>
		public void SetTextureScale(string propertyName, Vector2 scale) { }

		internal override Object CloneShallow() { return new Material(this); }
	}

	public class Texture : Object
	{
		internal int m_Width;
		internal int m_Height;

		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			m_Width = width;
			m_Height = height;
		}
	}

	public sealed class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			m_Width = width;
			m_Height = height;
			this.depth = depth;
		}

		public int depth { get; set; }
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static float fogDensity { get; set; } = 0.01f;
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static float haloStrength { get; set; } = 0.5f;
		public static float flareStrength { get; set; } = 1f;
	}

	public class GUIElement : Behaviour
	{
	}

	public sealed class GUITexture : GUIElement
	{
	}

	public sealed class ParticleSystem : Component
	{
		/// <summary>
		/// Nothing starts or emits here, unlike Unity, where Play begins the particle system's
		/// simulation.
		/// </summary>
		public void Play() { }
	}
}
