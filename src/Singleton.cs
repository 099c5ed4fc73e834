// The MonoBehaviour base of the game's managers: one instance per type, the scene's own or else one made on first use.
using UnityEngine;
using System.Reflection;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	protected static string m_sName = null;		// Subclasses hide it with the name of their GameObject
	private static T m_oInstance = null;

	public static T Instance
	{
		get
		{
			if (!IsAvailable)
			{
				// A static field hidden by a subclass is not virtual, so it is read by reflection
				// from T itself. DeclaredOnly skips this base field, and without a hiding field
				// the type name is used.
				FieldInfo oNameField = typeof(T).GetField("m_sName", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				string sName = oNameField != null ? oNameField.GetValue(null) as string : null;
				m_oInstance = new GameObject(sName ?? typeof(T).Name).AddComponent<T>();
			}
			return m_oInstance;
		}
	}

	public static bool IsAvailable
	{
		get
		{
			// The scene is searched on every access until an instance exists. A destroyed instance
			// compares equal to null and is searched for again.
			if (m_oInstance == null)
				m_oInstance = FindObjectOfType(typeof(T)) as T;
			return m_oInstance != null;
		}
	}

	protected virtual void OnDisable()
	{
	}

	protected virtual void OnDestroy()
	{
		// Only the cached instance clears the cache, so destroying a duplicate keeps the live one.
		if (ReferenceEquals(m_oInstance, this))
			m_oInstance = null;
	}

	protected virtual void OnApplicationQuit()
	{
	}

	protected virtual void OnLevelWasLoaded(int iLevel)
	{
	}
}
