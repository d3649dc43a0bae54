// Stand-in for UnityEngine.Camera (state plus a simple perspective / orthographic projection over Screen.width and
// Screen.height; the camera looks along its transform's forward) and GL (immediate-mode drawing: nothing is drawn,
// so its calls change nothing).
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public Rect rect = new Rect(0, 0, 1, 1);
		public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0.02f);
		public RenderTexture targetTexture;

		public bool isOrthoGraphic { get { return orthographic; } set { orthographic = value; } }
		/// <summary>
		/// This stub always works out the aspect from the pixel rect, while Unity's aspect can also
		/// be assigned.
		/// </summary>
		public float aspect { get { Rect r = pixelRect; return r.height > 0 ? r.width / r.height : 1f; } }
		float TargetW { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		float TargetH { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		Rect pixelRect { get { return new Rect(rect.x * TargetW, rect.y * TargetH, rect.width * TargetW, rect.height * TargetH); } }

		// the first enabled camera tagged MainCamera
		public static Camera main
		{
			get
			{
				foreach (Object o in Object.FindObjectsOfType(typeof(Camera)))
				{
					Camera c = o as Camera;
					if (c != null && c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
				}
				return null;
			}
		}

		// nothing is drawn: a target texture is cleared to the background colour
		public void Render()
		{
			if (targetTexture != null) targetTexture.Fill(backgroundColor);
		}

		// half extents of the view at distance z (view space)
		void HalfSize(float z, out float hw, out float hh)
		{
			hh = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
			hw = hh * aspect;
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float hw, hh;
			HalfSize(l.z, out hw, out hh);
			if (hw == 0 || hh == 0) return new Vector3(0.5f, 0.5f, l.z);
			return new Vector3(0.5f + 0.5f * l.x / hw, 0.5f + 0.5f * l.y / hh, l.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float hw, hh;
			HalfSize(v.z, out hw, out hh);
			Vector3 l = new Vector3((v.x * 2f - 1f) * hw, (v.y * 2f - 1f) * hh, v.z);
			return transform.position + transform.rotation * l;
		}
		/// <summary>
		/// Private in this stub, while Unity's Camera.ViewportToScreenPoint is public. pixelRect
		/// and ViewportPointToRay are also private here, while both are public in Unity.
		/// </summary>
		Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Vector3 ScreenToViewportPoint(Vector3 s) { Rect r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		Ray ViewportPointToRay(Vector3 v)
		{
			Vector3 o = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			return new Ray(o, orthographic ? transform.rotation * Vector3.forward : o - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 s) { return ViewportPointToRay(ScreenToViewportPoint(s)); }
	}

	public static class GL
	{
		public const int TRIANGLES = 4, LINES = 1;
		public static void Begin(int m) { }
		public static void End() { }
		public static void Vertex3(float x, float y, float z) { }
		public static void Color(UnityEngine.Color c) { }
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadOrtho() { }
	}
}
