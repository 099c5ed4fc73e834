// Stand-in for Component, Behaviour and MonoBehaviour: lookups go to the GameObject; coroutines run on the host's frames.
using System.Collections;
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_oGameObject;
		internal bool m_bAwoken, m_bStarted, m_bOnEnabled;
		internal System.Reflection.MethodInfo[] m_aFrameMethods;

		public GameObject gameObject { get { return m_oGameObject; } }
		public Transform transform { get { return m_oGameObject.transform; } }
		public override string name { get { return m_oGameObject.name; } set { m_oGameObject.name = value; } }

		public T GetComponent<T>() { return m_oGameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return m_oGameObject.GetComponent(type); }

		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_oGameObject.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		internal bool m_bEnabled = true;
		public bool enabled
		{
			get { return m_bEnabled; }
			set
			{
				if (m_bEnabled == value) return;
				m_bEnabled = value;
				if (value) UnityHost.Wake(this);
				else UnityHost.Disable(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return UnityHost.StartCoroutine(this, routine); }
		public void StopAllCoroutines() { UnityHost.StopCoroutines(this); }
	}
}
