// Stand-in for Transform: a real hierarchy with local position, rotation and scale, and their world values.
using System.Collections.Generic;
namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform m_oParent;
		internal readonly List<Transform> m_lChildren = new List<Transform>();
		internal Vector3 m_v3Position = Vector3.zero, m_v3Scale = Vector3.one;
		internal Quaternion m_qRotation = Quaternion.identity;

		public Vector3 localPosition { get { return m_v3Position; } set { m_v3Position = value; } }
		public Quaternion localRotation { get { return m_qRotation; } set { m_qRotation = value; } }
		public Vector3 localScale { get { return m_v3Scale; } set { m_v3Scale = value; } }
		public Vector3 position
		{
			get { return m_oParent == null ? m_v3Position : m_oParent.TransformPoint(m_v3Position); }
			set { m_v3Position = m_oParent == null ? value : m_oParent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_oParent == null ? m_qRotation : m_oParent.rotation * m_qRotation; }
			set { m_qRotation = m_oParent == null ? value : Quaternion.Inverse(m_oParent.rotation) * value; }
		}
		public Vector3 lossyScale { get { return m_oParent == null ? m_v3Scale : Vector3.Scale(m_oParent.lossyScale, m_v3Scale); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			p = m_qRotation * Vector3.Scale(m_v3Scale, p) + m_v3Position;
			return m_oParent == null ? p : m_oParent.TransformPoint(p);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (m_oParent != null) p = m_oParent.InverseTransformPoint(p);
			return Vector3.Scale(Inv(m_v3Scale), Quaternion.Inverse(m_qRotation) * (p - m_v3Position));
		}
		static Vector3 Inv(Vector3 v) { return new Vector3(v.x == 0f ? 0f : 1f / v.x, v.y == 0f ? 0f : 1f / v.y, v.z == 0f ? 0f : 1f / v.z); }

		public void Translate(Vector3 translation) { position += rotation * translation; }
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public Transform parent
		{
			get { return m_oParent; }
			set
			{
				if (value == m_oParent) return;
				bool bWas = m_oGameObject.activeInHierarchy;
				Vector3 v3Pos = position, v3Scale = lossyScale;
				Quaternion qRot = rotation;
				if (m_oParent != null) m_oParent.m_lChildren.Remove(this);
				m_oParent = value;
				if (value != null) value.m_lChildren.Add(this);
				position = v3Pos;
				rotation = qRot;
				m_v3Scale = value == null ? v3Scale : Vector3.Scale(v3Scale, Inv(value.lossyScale));
				UnityHost.ActiveChanged(m_oGameObject, bWas);
			}
		}
		public Transform root { get { return m_oParent == null ? this : m_oParent.root; } }
		public int childCount { get { return m_lChildren.Count; } }
		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
		/// throws a UnityException.
		/// </summary>
		public Transform GetChild(int index) { return m_lChildren[index]; }
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string s in name.Split('/'))
			{
				t = t.m_lChildren.Find(o => o.m_oGameObject.name == s);
				if (t == null) return null;
			}
			return t;
		}
	}
}
