// Stands in for UnityEngine.Camera: an orthographic projection from the camera's transform; rendering does nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		internal static readonly List<Camera> all = new List<Camera>();
		public Camera() { all.Add(this); }

		/// <summary>
		/// A new camera starts orthographic here; a new Unity camera starts with a perspective
		/// projection.
		/// </summary>
		public bool orthographic = true;
		public float orthographicSize = 5;
		public float nearClipPlane = 0.3f;
		public RenderTexture targetTexture;

		public static Camera main
		{
			get
			{
				foreach (Camera c in all)
					if (!c.destroyed && c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}

		public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
		public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
		public float aspect => (float)pixelWidth / pixelHeight;

		public void Render() { }

		/// <summary>
		/// Always projects orthographically, whatever orthographic holds; Unity projects with
		/// perspective when it is false.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3((v.x / (orthographicSize * aspect) + 1) * 0.5f * pixelWidth, (v.y / orthographicSize + 1) * 0.5f * pixelHeight, v.z);
		}

		// World point for a viewport point at the given distance along the view.
		Vector3 FromViewport(Vector3 v, float z) =>
			transform.position + transform.rotation * new Vector3((v.x * 2 - 1) * orthographicSize * aspect, (v.y * 2 - 1) * orthographicSize, z);

		public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z);
		public Vector3 ScreenToWorldPoint(Vector3 p) => FromViewport(ScreenToViewportPoint(p), p.z);
		public Ray ViewportPointToRay(Vector3 v) => new Ray(FromViewport(v, nearClipPlane), transform.forward);
	}
}
