// Stand-in for GameObject: name, tag, layer, active state, components, Find and messages.
using System;
using System.Collections.Generic;
namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_lComponents = new List<Component>();
		internal bool m_bActiveSelf = true, m_bAlive, m_bKeep;
		readonly Transform m_oTransform;

		public GameObject(string name)
		{
			this.name = name;
			m_oTransform = (Transform)AddRaw(typeof(Transform));
			UnityHost.Register(this);
		}

		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public Transform transform { get { return m_oTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_bActiveSelf; } }
		public bool activeInHierarchy { get { return m_bActiveSelf && (m_oTransform.m_oParent == null || m_oTransform.m_oParent.m_oGameObject.activeInHierarchy); } }
		public void SetActive(bool value)
		{
			if (m_bActiveSelf == value) return;
			bool bWas = activeInHierarchy;
			m_bActiveSelf = value;
			UnityHost.ActiveChanged(this, bWas);
		}

		internal Component AddRaw(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			if (type.Assembly != typeof(Object).Assembly) UnityHost.SerializedDefaults(c);
			c.m_oGameObject = this;
			m_lComponents.Add(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			Component c = AddRaw(componentType);
			UnityHost.Wake(c);
			return c;
		}

		public T GetComponent<T>() { foreach (Component c in m_lComponents) if (c is T && !c.m_bDestroyed) return (T)(object)c; return default(T); }
		public Component GetComponent(string type) { foreach (Component c in m_lComponents) if (c.GetType().Name == type && !c.m_bDestroyed) return c; return null; }
		public T[] GetComponents<T>() { List<T> l = new List<T>(); Collect(l, false); return l.ToArray(); }
		public T GetComponentInChildren<T>() { List<T> l = new List<T>(); Collect(l, true); return l.Count > 0 ? l[0] : default(T); }
		void Collect<T>(List<T> l, bool bChildren)
		{
			if (bChildren && !activeInHierarchy) return;
			foreach (Component c in m_lComponents) if (c is T && !c.m_bDestroyed) l.Add((T)(object)c);
			if (bChildren) foreach (Transform t in m_oTransform.m_lChildren) t.m_oGameObject.Collect(l, true);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool bFound = false;
			if (activeInHierarchy) foreach (Component c in m_lComponents.ToArray()) if (!c.m_bDestroyed && UnityHost.Send(c, methodName, value, true)) bFound = true;
			if (!bFound && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			string[] a = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject go in UnityHost.s_lObjects)
			{
				if (go.name != a[0] || !go.activeInHierarchy || (name.StartsWith("/") && go.m_oTransform.m_oParent != null)) continue;
				if (a.Length == 1) return go;
				Transform t = go.m_oTransform.Find(a[1]);
				if (t != null && t.m_oGameObject.activeInHierarchy) return t.m_oGameObject;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { GameObject[] a = FindGameObjectsWithTag(tag); return a.Length > 0 ? a[0] : null; }
		/// <summary>
		/// A tag that was never defined just gives an empty array here, so FindWithTag gives null,
		/// unlike Unity, which throws for an undefined tag.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) { return UnityHost.s_lObjects.FindAll(o => o.tag == tag && o.activeInHierarchy).ToArray(); }
	}
}
