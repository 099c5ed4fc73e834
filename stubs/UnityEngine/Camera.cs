// Stand-in for Camera: projects between screen (Screen.width x height pixels) and world with its transform; draws nothing.
namespace UnityEngine
{
	public enum TransparencySortMode { Orthographic = 2 }

	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f, fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth;
		public int cullingMask = -1;
		public TransparencySortMode transparencySortMode;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}
		/// <summary>
		/// The aspect comes from the whole screen. There is no viewport rect, which a Unity camera
		/// would apply.
		/// </summary>
		static float Aspect { get { return (float)Screen.width / Screen.height; } }

		float HalfHeight(float fDepth) { return orthographic ? orthographicSize : fDepth * (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float fHalf = HalfHeight(position.z);
			Vector3 v3Local = new Vector3((position.x / Screen.width * 2f - 1f) * fHalf * Aspect, (position.y / Screen.height * 2f - 1f) * fHalf, position.z);
			return transform.position + transform.rotation * v3Local;
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v3Local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float fHalf = HalfHeight(v3Local.z);
			return new Vector3((v3Local.x / (fHalf * Aspect) + 1f) * 0.5f * Screen.width, (v3Local.y / fHalf + 1f) * 0.5f * Screen.height, v3Local.z);
		}
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 v3Near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(v3Near, ScreenToWorldPoint(new Vector3(position.x, position.y, farClipPlane)) - v3Near);
		}
	}
}
