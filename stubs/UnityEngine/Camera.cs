// Stand-in for the Unity engine (UnityEngine): Camera, plain state plus the projection maths (perspective
// with a vertical field of view, or orthographic) between world, viewport and screen pixels. Camera space
// looks down the transform's forward (+z) with y up; the screen's origin is its bottom-left pixel.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		float m_Aspect;
		bool m_AspectSet;

		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public RenderTexture targetTexture { get; set; }
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		// The first enabled camera on an active object tagged "MainCamera".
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

		// Size of what the camera renders to: its target texture, else the screen.
		float TargetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		float TargetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

		public Rect pixelRect
		{
			get
			{
				Rect r = rect;
				float w = TargetWidth, h = TargetHeight;
				return new Rect(r.x * w, r.y * h, r.width * w, r.height * h);
			}
			set
			{
				float w = TargetWidth, h = TargetHeight;
				rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
			}
		}

		public float aspect
		{
			get
			{
				if (m_AspectSet) return m_Aspect;
				Rect r = pixelRect;
				return r.height > 0f ? r.width / r.height : 1f;
			}
			set
			{
				m_Aspect = value;
				m_AspectSet = true;
			}
		}

		// OpenGL convention as in Unity: camera space looks down -z.
		public Matrix4x4 worldToCameraMatrix
		{
			get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
		}

		public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }

		// Half the view's height at distance 1 (perspective) or in world units (orthographic).
		float HalfHeight { get { return orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f); } }

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}

		// z of the result is the distance in front of the camera along its forward.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float hh = HalfHeight, hw = hh * aspect;
			if (orthographic) return new Vector3(local.x / hw * 0.5f + 0.5f, local.y / hh * 0.5f + 0.5f, local.z);
			float z = local.z;
			if (z == 0f) z = 1E-06f;
			return new Vector3(local.x / (z * hw) * 0.5f + 0.5f, local.y / (z * hh) * 0.5f + 0.5f, local.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

		// position.z is the distance in front of the camera.
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float hh = HalfHeight, hw = hh * aspect;
			float sx = (2f * position.x - 1f) * hw, sy = (2f * position.y - 1f) * hh;
			Vector3 local = orthographic ? new Vector3(sx, sy, position.z) : new Vector3(sx * position.z, sy * position.z, position.z);
			return transform.position + transform.rotation * local;
		}

		// From the near plane through the point: diverging rays (perspective) or parallel ones (orthographic).
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 dir = orthographic ? transform.forward : origin - transform.position;
			return new Ray(origin, dir);
		}

		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
	}
}
