// Stand-in for Renderer, MeshRenderer, Material, Shader, Texture, Mesh and MeshFilter: state holders, nothing is drawn.
using System.Collections.Generic;
namespace UnityEngine
{
	public class Shader : Object
	{
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class Material : Object
	{
		Dictionary<string, object> m_oProps = new Dictionary<string, object>();
		internal Renderer m_oOwner;
		public Shader shader;

		public Material() { name = "Default-Material"; }
		public Material(Material oSource)
		{
			name = oSource.name;
			shader = oSource.shader;
			m_oProps = new Dictionary<string, object>(oSource.m_oProps);
		}
		T Get<T>(string sName, T oDefault) { object o; return m_oProps.TryGetValue(sName, out o) ? (T)o : oDefault; }
		public Color color { get { return Get("_Color", Color.white); } set { m_oProps["_Color"] = value; } }
		public Texture mainTexture { get { return Get<Texture>("_MainTex", null); } set { m_oProps["_MainTex"] = value; } }
		public Vector2 mainTextureOffset { get { return Get("_MainTex_ST_Offset", Vector2.zero); } set { m_oProps["_MainTex_ST_Offset"] = value; } }
		public Vector2 mainTextureScale { get { return Get("_MainTex_ST_Scale", new Vector2(1, 1)); } set { m_oProps["_MainTex_ST_Scale"] = value; } }
		/// <summary>
		/// _Color and _MainTex count as present whatever the shader; Unity answers from the
		/// material's shader.
		/// </summary>
		public bool HasProperty(string sName) { return sName == "_Color" || sName == "_MainTex" || m_oProps.ContainsKey(sName); }
		public void SetFloat(string sName, float f) { m_oProps[sName] = f; }
		public void SetMatrix(string sName, Matrix4x4 m) { m_oProps[sName] = m; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] sharedMaterials = new Material[0];

		public Material material
		{
			get
			{
				if (sharedMaterials.Length == 0) sharedMaterials = new Material[] { new Material() };
				return Own(0);
			}
			set { sharedMaterials = new Material[] { value }; }
		}
		public Material[] materials
		{
			get
			{
				for (int i = 0; i < sharedMaterials.Length; i++) Own(i);
				return (Material[])sharedMaterials.Clone();
			}
			set { sharedMaterials = value; }
		}
		Material Own(int i)
		{
			Material o = sharedMaterials[i];
			if (o != null && o.m_oOwner != this)
			{
				sharedMaterials = (Material[])sharedMaterials.Clone();
				sharedMaterials[i] = new Material(o) { name = o.name + " (Instance)", m_oOwner = this };
			}
			return sharedMaterials[i];
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Mesh : Object
	{
		Vector3[] m_av3Vertices = new Vector3[0];
		Vector2[] m_av2Uv = new Vector2[0];
		public Vector3[] vertices { get { return (Vector3[])m_av3Vertices.Clone(); } set { m_av3Vertices = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])m_av2Uv.Clone(); } set { m_av2Uv = (Vector2[])value.Clone(); } }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		MeshFilter m_oOwner;

		public Mesh mesh
		{
			get
			{
				if (m_oOwner != this)
				{
					sharedMesh = sharedMesh == null ? new Mesh() : new Mesh { name = sharedMesh.name + " Instance", vertices = sharedMesh.vertices, uv = sharedMesh.uv };
					m_oOwner = this;
				}
				return sharedMesh;
			}
			set { sharedMesh = value; m_oOwner = this; }
		}
	}
}
