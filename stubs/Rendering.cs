// Stand-in for Unity's rendering (shaders, materials, meshes, renderers, lights, particles, gizmos): keeps state, draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here, while Unity returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
		public static void SetGlobalFloat(string name, float value) { }
	}

	public class Material : Object
	{
		public Shader shader;
		Dictionary<string, object> values = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { name = source.name; shader = source.shader; values = new Dictionary<string, object>(source.values); }

		public void SetColor(string name, Color value) => values[name] = value;
		public Color GetColor(string name) => values.TryGetValue(name, out object v) ? (Color)v : default;
		public void SetFloat(string name, float value) => values[name] = value;
		public float GetFloat(string name) => values.TryGetValue(name, out object v) ? (float)v : 0f;
		public void SetInt(string name, int value) => values[name] = (float)value;
		public void SetVector(string name, Vector4 value) => values[name] = value;
		public void SetTexture(string name, Texture value) => values[name] = value;
		public void SetTextureOffset(string name, Vector2 value) => values[name + "_Offset"] = value;
	}

	public class MaterialPropertyBlock
	{
		public void SetFloat(string name, float value) { }
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];

		public Bounds bounds
		{
			get
			{
				if (vertices.Length == 0) return new Bounds();
				Vector3 min = vertices[0], max = vertices[0];
				foreach (Vector3 v in vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
				return new Bounds((min + max) / 2f, max - min);
			}
		}

		public void SetVertices(List<Vector3> list) => vertices = list.ToArray();
		public void SetNormals(List<Vector3> list) => normals = list.ToArray();
		public void SetUVs(int channel, List<Vector2> list) => uv = list.ToArray();
		public void SetColors(List<Color> list) => colors = list.ToArray();
		public void SetTriangles(List<int> list, int submesh) => triangles = list.ToArray();
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		Material own;

		public Material material
		{
			get { if (own == null || own != sharedMaterial) own = sharedMaterial = new Material(sharedMaterial); return own; }
			set { own = sharedMaterial = value; }
		}
		/// <summary>
		/// Only enabled and active are checked, while Unity counts a renderer visible when some
		/// camera sees it.
		/// </summary>
		public bool isVisible => enabled && gameObject.activeInHierarchy;
		public void SetPropertyBlock(MaterialPropertyBlock properties) { }
	}

	public class MeshRenderer : Renderer { }

	public class Light : Behaviour
	{
		public Color color = Color.white;
	}

	public class ParticleSystem : Component
	{
		[SerializeField] MinMaxCurve rate;

		public EmissionModule emission => new EmissionModule { system = this };

		public struct EmissionModule
		{
			internal ParticleSystem system;
			public MinMaxCurve rateOverTime { get => system.rate; set => system.rate = value; }
		}

		public struct MinMaxCurve
		{
			public float constant;
			public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve { constant = constant };
		}
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
	}
}
