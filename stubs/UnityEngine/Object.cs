// Stand-in for UnityEngine.Object: identity, destroyed-equals-null, Destroy, Instantiate, FindObjectOfType.
using System;
using System.Collections.Generic;
namespace UnityEngine
{
	public class Object
	{
		string m_sName;
		internal bool m_bDestroyed;

		/// <summary>
		/// Still readable after Destroy here, where Unity throws a MissingReferenceException.
		/// </summary>
		public virtual string name { get { return m_sName; } set { m_sName = value; } }
		public HideFlags hideFlags { get; set; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.m_bDestroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool bA = a, bB = b;
			return bA && bB ? ReferenceEquals(a, b) : bA == bB;
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (obj) UnityHost.s_lDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go) go.transform.root.gameObject.m_bKeep = true;
		}

		public static Object Instantiate(Object original) { return UnityHost.Clone(original); }
		internal Object Copy() { return (Object)MemberwiseClone(); }

		public static Object FindObjectOfType(Type type) { Object[] a = FindObjectsOfType(type); return a.Length > 0 ? a[0] : null; }
		public static Object[] FindObjectsOfType(Type type) { return UnityHost.FindAll(type, true); }
	}
}
