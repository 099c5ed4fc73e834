// Stand-in host: what Unity's player did — registers scenes and prefabs, steps frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's player loop without an engine, over static state: scenes and prefabs are
	/// registered as builder delegates, and Step advances one frame in a fixed order (input and
	/// time, Start, Update, ordinary coroutines, LateUpdate, end-of-frame coroutines, then due
	/// destroys and queued level loads). While a scene builds, registered objects get no Awake or
	/// OnEnable until the whole build has finished, and objects made while a prefab is built are
	/// not registered at all. Messages are found by reflection and cached per type, name and
	/// argument flag, and exceptions they throw are logged rather than propagated. Reset empties
	/// the object, scene, prefab, asset, destroy, load and coroutine lists and restores time,
	/// input, screen and seed, so that runs start alike. Clone copies a hierarchy and remaps
	/// references that point into it.
	/// </summary>
	public static class UnityHost
	{
		#region Host API

		static string s_sPlayerPrefsFile;
		public static string ResourcesFolder { get; set; } = Resources.DefaultFolder();
		public static string PlayerPrefsFile { get { return s_sPlayerPrefsFile; } set { s_sPlayerPrefsFile = value; PlayerPrefs.Load(value); } }
		public static string PersistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "SleepAttack");
		public static int FrameCount { get { return Time.frameCount; } }
		public static bool QuitRequested { get; internal set; }
		public static event Action<string> LevelLoaded;

		public static void RegisterScene(string name, Action build) { s_lScenes.Add(new KeyValuePair<string, Action>(name, build)); }
		public static void RegisterPrefab(string path, Func<GameObject> build) { s_dPrefabBuilders[path] = build; s_dPrefabs.Remove(path); }
		public static void RegisterAsset(string path, Object asset) { s_dAssets[path] = asset; }

		public static void LoadLevel(string name) { LoadLevel(name, false); }

		public static void Step(float dt)
		{
			Input.NextFrame();
			Time.Advance(dt);
			FrameMessage(0);
			FrameMessage(1);
			RunCoroutines(false);
			FrameMessage(2);
			RunCoroutines(true);
			foreach (KeyValuePair<Object, float> kv in s_lDestroys.ToArray())
			{
				if (kv.Value > Time.time) continue;
				s_lDestroys.Remove(kv);
				DestroyNow(kv.Key);
			}
			// The queue is copied and cleared before any load runs, so a load requested by scene
			// code during these loads waits for the next Step.
			Tuple<string, bool>[] aLoads = s_lLevelLoads.ToArray();
			s_lLevelLoads.Clear();
			foreach (Tuple<string, bool> o in aLoads) LoadLevel(o.Item1, o.Item2);
		}

		public static void Run(float seconds, float dt = 1f / 30f)
		{
			// At the default step, Run(1f) makes Ceiling(30 - 1e-4) = 30 steps; the small
			// subtraction keeps float rounding just above 30 from adding a 31st step.
			for (int i = (int)Math.Ceiling(seconds / dt - 1e-4); i > 0; i--) Step(dt);
		}

		public static void Reset()
		{
			foreach (GameObject go in s_lObjects.ToArray()) if (go.transform.m_oParent == null) DestroyNow(go);
			foreach (GameObject go in s_lObjects)
			{
				go.m_bDestroyed = true;
				go.m_lComponents.ForEach(c => c.m_bDestroyed = true);
			}
			s_lObjects.Clear(); s_lScenes.Clear(); s_dPrefabBuilders.Clear(); s_dPrefabs.Clear(); s_dAssets.Clear(); Resources.s_dCache.Clear();
			s_lDestroys.Clear(); s_lLevelLoads.Clear(); s_lCoroutines.Clear();
			s_lDeferred = null;
			s_iBuildingPrefab = 0;
			PlayerPrefsFile = null;
			Time.Reset();
			Input.Reset();
			Screen.SetResolution(1280, 720, true);
			Application.loadedLevelName = "";
			Application.loadedLevel = 0;
			QuitRequested = false;
			LevelLoaded = null;
			Random.seed = 0;	// every run from a reset plays the same
		}

		#endregion

		#region Scene state

		static readonly List<KeyValuePair<string, Action>> s_lScenes = new List<KeyValuePair<string, Action>>();
		static readonly Dictionary<string, Func<GameObject>> s_dPrefabBuilders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> s_dPrefabs = new Dictionary<string, GameObject>();
		internal static readonly Dictionary<string, Object> s_dAssets = new Dictionary<string, Object>();
		internal static readonly List<GameObject> s_lObjects = new List<GameObject>();
		internal static readonly List<KeyValuePair<Object, float>> s_lDestroys = new List<KeyValuePair<Object, float>>();
		internal static readonly List<Tuple<string, bool>> s_lLevelLoads = new List<Tuple<string, bool>>();
		static List<GameObject> s_lDeferred;
		static int s_iBuildingPrefab;

		static void LoadLevel(string sName, bool bAdditive)
		{
			int iLevel = s_lScenes.FindIndex(o => o.Key == sName);
			if (iLevel < 0)
			{
				Debug.LogError("Level '" + sName + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (!bAdditive)
			{
				foreach (GameObject go in s_lObjects.ToArray()) if (go.transform.m_oParent == null && !go.m_bKeep) DestroyNow(go);
				Application.loadedLevelName = sName;
				Application.loadedLevel = iLevel;
			}
			List<GameObject> l = s_lDeferred = new List<GameObject>();
			try { s_lScenes[iLevel].Value(); }
			finally { s_lDeferred = null; }
			foreach (GameObject go in l) foreach (Component c in go.m_lComponents.ToArray()) Wake(c);
			Broadcast("OnLevelWasLoaded", iLevel, true);
			if (LevelLoaded != null) LevelLoaded(sName);
		}

		internal static GameObject Prefab(string sPath)
		{
			GameObject go;
			Func<GameObject> fBuild;
			if (!s_dPrefabs.TryGetValue(sPath, out go) && s_dPrefabBuilders.TryGetValue(sPath, out fBuild))
			{
				s_iBuildingPrefab++;
				try { go = s_dPrefabs[sPath] = fBuild(); }
				finally { s_iBuildingPrefab--; }
			}
			return go;
		}

		internal static void Register(GameObject go)
		{
			if (s_iBuildingPrefab > 0) return;
			go.m_bAlive = true;
			s_lObjects.Add(go);
			if (s_lDeferred != null) s_lDeferred.Add(go);
		}

		internal static Object[] FindAll(Type t, bool bActiveOnly)
		{
			List<Object> l = new List<Object>();
			foreach (GameObject go in s_lObjects)
			{
				if (bActiveOnly && !go.activeInHierarchy) continue;
				if (t.IsInstanceOfType(go)) l.Add(go);
				foreach (Component c in go.m_lComponents) if (t.IsInstanceOfType(c) && !c.m_bDestroyed) l.Add(c);
			}
			Array a = Array.CreateInstance(t, l.Count);
			for (int i = 0; i < l.Count; i++) a.SetValue(l[i], i);
			return (Object[])a;
		}

		#endregion

		#region Life cycle

		static bool IsEnabled(Component c) { Behaviour b = c as Behaviour; return b == null || b.m_bEnabled; }

		static readonly string[] s_asFrameMessages = { "Start", "Update", "LateUpdate" };
		static readonly Dictionary<Type, MethodInfo[]> s_dFrameMethods = new Dictionary<Type, MethodInfo[]>();

		// Start (0) before a component's first Update (1), then LateUpdate (2). Objects are removed only at the end of the frame, so indexes hold.
		static void FrameMessage(int iMessage)
		{
			for (int i = 0; i < s_lObjects.Count; i++)
			{
				GameObject go = s_lObjects[i];
				for (int j = 0; j < go.m_lComponents.Count; j++)
				{
					Component c = go.m_lComponents[j];
					if (c.m_bDestroyed || !c.m_bAwoken || c.m_bStarted != iMessage > 0 || !IsEnabled(c) || !go.activeInHierarchy) continue;
					c.m_bStarted = true;
					if (c.m_aFrameMethods == null && !s_dFrameMethods.TryGetValue(c.GetType(), out c.m_aFrameMethods))
						s_dFrameMethods[c.GetType()] = c.m_aFrameMethods = Array.ConvertAll(s_asFrameMessages, s => FindMethod(c.GetType(), s, false));
					if (c.m_aFrameMethods[iMessage] != null) Invoke(c, c.m_aFrameMethods[iMessage], null);
				}
			}
		}

		internal static void Broadcast(string sName, object oArg, bool bArg)
		{
			foreach (GameObject go in s_lObjects.ToArray())
			{
				foreach (Component c in go.m_lComponents.ToArray()) if (!c.m_bDestroyed && go.activeInHierarchy) Send(c, sName, oArg, bArg);
			}
		}

		internal static void Wake(Component c)
		{
			GameObject go = c.m_oGameObject;
			if (s_lDeferred != null || c.m_bDestroyed || !go.m_bAlive || !go.activeInHierarchy) return;
			if (!c.m_bAwoken)
			{
				c.m_bAwoken = true;
				Send(c, "Awake", null, false);
			}
			if (!c.m_bOnEnabled && IsEnabled(c) && !c.m_bDestroyed && go.activeInHierarchy)
			{
				c.m_bOnEnabled = true;
				Send(c, "OnEnable", null, false);
			}
		}

		internal static void Disable(Component c)
		{
			if (!c.m_bOnEnabled) return;
			c.m_bOnEnabled = false;
			Send(c, "OnDisable", null, false);
		}

		internal static void ActiveChanged(GameObject go, bool bWasActive)
		{
			if (go.m_bAlive && bWasActive != go.activeInHierarchy) Walk(go, bWasActive);
		}

		static void Walk(GameObject go, bool bSleep)
		{
			foreach (Component c in go.m_lComponents.ToArray())
			{
				if (!bSleep) Wake(c);
				else
				{
					Disable(c);
					if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c);
				}
			}
			foreach (Transform t in go.transform.m_lChildren.ToArray()) if (t.m_oGameObject.m_bActiveSelf) Walk(t.m_oGameObject, bSleep);
		}

		internal static void DestroyNow(Object o)
		{
			if (!o) return;
			GameObject go = o as GameObject;
			Component c = o as Component;
			if (go != null)
			{
				Kill(go);
				if (go.transform.m_oParent != null) go.transform.m_oParent.m_lChildren.Remove(go.transform);
			}
			else if (c is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (c != null)
			{
				Kill(c);
				c.m_oGameObject.m_lComponents.Remove(c);
			}
			else o.m_bDestroyed = true;
		}

		static void Kill(GameObject go)
		{
			foreach (Component c in go.m_lComponents.ToArray()) Kill(c);
			foreach (Transform t in go.transform.m_lChildren.ToArray()) Kill(t.m_oGameObject);
			go.m_bDestroyed = true;
			go.m_bAlive = false;
			s_lObjects.Remove(go);
		}

		static void Kill(Component c)
		{
			if (c.m_bDestroyed) return;
			Disable(c);
			if (c.m_bAwoken) Send(c, "OnDestroy", null, false);
			c.m_bDestroyed = true;
		}

		#endregion

		#region Messages

		internal static readonly object s_oNoReceiver = new object();
		static readonly Dictionary<(Type, string, bool), MethodInfo> s_dMethods = new Dictionary<(Type, string, bool), MethodInfo>();

		static object Call(Component c, string sName, object oArg, bool bArg)
		{
			(Type, string, bool) oKey = (c.GetType(), sName, bArg);
			MethodInfo m;
			if (!s_dMethods.TryGetValue(oKey, out m)) s_dMethods[oKey] = m = FindMethod(c.GetType(), sName, bArg);
			return m == null ? s_oNoReceiver : Invoke(c, m, oArg);
		}

		static object Invoke(Component c, MethodInfo m, object oArg)
		{
			object r = null;
			try { r = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { oArg }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogError("Failed to call function " + m.Name + " of class " + c.GetType().Name + ": " + e.Message); }
			if (r is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)r);
			return r;
		}

		static MethodInfo FindMethod(Type t, string sName, bool bArg)
		{
			for (; t != typeof(Object); t = t.BaseType)
			{
				MethodInfo oFound = null;
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					int iParams = m.Name == sName ? m.GetParameters().Length : 2;
					if (iParams == 0 && oFound == null || iParams == 1 && bArg) oFound = m;
				}
				if (oFound != null) return oFound;
			}
			return null;
		}

		internal static bool Send(Component c, string sName, object oArg, bool bArg) { return Call(c, sName, oArg, bArg) != s_oNoReceiver; }

		#endregion

		#region Coroutines

		static readonly List<Coroutine> s_lCoroutines = new List<Coroutine>();

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator e)
		{
			if (e == null) return null;
			if (!mb.gameObject.m_bAlive || !mb.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_oOwner = mb };
			c.m_oStack.Push(e);
			s_lCoroutines.Add(c);
			c.Resume();
			if (c.m_bDone) s_lCoroutines.Remove(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine c in s_lCoroutines.ToArray())
			{
				if (!ReferenceEquals(c.m_oOwner, mb)) continue;
				c.m_bDone = true;
				s_lCoroutines.Remove(c);
			}
		}

		static void RunCoroutines(bool bEndOfFrame)
		{
			foreach (Coroutine c in s_lCoroutines.ToArray())
			{
				if (c.m_bDone || !c.m_oOwner || !c.m_oOwner.gameObject.activeInHierarchy)
				{
					c.m_bDone = true;
					s_lCoroutines.Remove(c);
				}
				else if (c.Ready(bEndOfFrame))
				{
					c.Resume();
					if (c.m_bDone) s_lCoroutines.Remove(c);
				}
			}
		}

		#endregion

		#region Instantiate

		internal static Object Clone(Object original)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject oSource = original is Component ? ((Component)original).gameObject : original as GameObject;
			if (oSource == null)
			{
				Object o = original.Copy();
				o.name = original.name + "(Clone)";
				return o;
			}
			Dictionary<object, object> dMap = new Dictionary<object, object>();
			GameObject oRoot = CloneTree(oSource, null, dMap);
			oRoot.name = oSource.name + "(Clone)";
			oRoot.transform.m_v3Position = oSource.transform.position;
			oRoot.transform.m_qRotation = oSource.transform.rotation;
			foreach (KeyValuePair<object, object> kv in dMap)
			{
				if (!(kv.Key is Component) || kv.Key is Transform) continue;
				if (kv.Key is Behaviour) ((Behaviour)kv.Value).m_bEnabled = ((Behaviour)kv.Key).m_bEnabled;
				CopyFields(kv.Key, kv.Value, dMap);
			}
			if (oRoot.m_bAlive) Walk(oRoot, false);
			return (Object)dMap[original];
		}

		static GameObject CloneTree(GameObject oSource, Transform oParent, Dictionary<object, object> dMap)
		{
			GameObject go = new GameObject(oSource.name) { tag = oSource.tag, layer = oSource.layer, hideFlags = oSource.hideFlags };
			go.m_bActiveSelf = oSource.m_bActiveSelf;
			Transform t = go.transform, tSource = oSource.transform;
			dMap[oSource] = go;
			dMap[tSource] = t;
			t.m_v3Position = tSource.m_v3Position;
			t.m_qRotation = tSource.m_qRotation;
			t.m_v3Scale = tSource.m_v3Scale;
			if (oParent != null)
			{
				t.m_oParent = oParent;
				oParent.m_lChildren.Add(t);
			}
			foreach (Component c in oSource.m_lComponents) if (!(c is Transform) && !c.m_bDestroyed) dMap[c] = go.AddRaw(c.GetType());
			foreach (Transform tChild in tSource.m_lChildren) CloneTree(tChild.m_oGameObject, t, dMap);
			return go;
		}

		// Engine state is copied whole. A script's fields are copied, public and private, with references into the clone remapped and arrays,
		// lists and [Serializable] classes copied; fields of a type Unity does not serialize (dictionaries, delegates...) keep the new instance's own value.
		static void CopyFields(object oSource, object oTarget, Dictionary<object, object> dMap)
		{
			for (Type t = oSource.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				bool bEngine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (bEngine) f.SetValue(oTarget, f.GetValue(oSource));
					else if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && Serialized(f.FieldType))
						f.SetValue(oTarget, CopyValue(f.GetValue(oSource), dMap));
				}
			}
		}

		// As Unity's serializer gives a script: a serialized field left null is an empty string, array or list, or a new [Serializable] object.
		internal static void SerializedDefaults(object o)
		{
			foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				Type t = f.FieldType;
				if (f.GetValue(o) != null || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))
					|| !Serialized(t) || typeof(Object).IsAssignableFrom(t)) continue;
				object v = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t, true);
				if (!t.IsArray && !t.IsGenericType && t != typeof(string)) SerializedDefaults(v);
				f.SetValue(o, v);
			}
		}

		static bool Serialized(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && Serialized(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serialized(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.Assembly == typeof(Object).Assembly || typeof(Object).IsAssignableFrom(t)
				|| t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !t.Assembly.GetName().Name.StartsWith("System");
		}

		static object CopyValue(object v, Dictionary<object, object> dMap)
		{
			object oNew;
			if (v is Object) return dMap.TryGetValue(v, out oNew) ? oNew : v;
			if (v == null || !v.GetType().IsClass || v is string) return v;
			if (v is Array)
			{
				Array a = (Array)((Array)v).Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(CopyValue(a.GetValue(i), dMap), i);
				return a;
			}
			if (v is IList)
			{
				IList l = (IList)Activator.CreateInstance(v.GetType());
				foreach (object o in (IList)v) l.Add(CopyValue(o, dMap));
				return l;
			}
			if (v.GetType().Assembly == typeof(Object).Assembly) return v;
			oNew = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
			CopyFields(v, oNew, dMap);
			return oNew;
		}

		#endregion
	}
}
