// Stand-in for iTween: each tween is an iTween component on its target, stepped in Update (unscaled time with "ignoretimescale") after its "delay",
// eased, with onstart/onupdate/oncomplete sent by SendMessage to their targets (default: the tweened object). Keys are case-insensitive, as iTween's.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// Only eight curves exist here, where iTween has many more; any other name given as an
	/// "easetype" string makes Enum.Parse throw.
	/// </summary>
	public enum EaseType { linear, easeOutQuad, easeInOutQuad, easeInOutCubic, easeOutSine, easeOutExpo, easeOutBack, easeOutBounce }

	enum Kind { Move, Scale, Rotate, Color, Value }

	Kind m_eKind;
	Hashtable m_oArgs;
	EaseType m_eEase;
	string m_sName;
	float m_fTime, m_fDelay, m_fElapsed;
	bool m_bStarted, m_bPaused, m_bStopped, m_bRealTime, m_bLocal;
	object m_oFrom, m_oTo;
	Vector3[] m_av3Path;
	Renderer m_oRenderer;

	#region Launch

	public static Hashtable Hash(params object[] args)
	{
		Hashtable oHash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			oHash[args[i]] = args[i + 1];
		return oHash;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate); }
	public static void ColorTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Color); }
	public static void FadeTo(GameObject target, float alpha, float time) { Launch(target, Hash("alpha", alpha, "time", time), Kind.Color); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value); }

	static void Launch(GameObject oTarget, Hashtable oArgs, Kind eKind)
	{
		Hashtable oClean = new Hashtable();
		foreach (DictionaryEntry oEntry in oArgs)
			oClean[oEntry.Key.ToString().ToLower()] = oEntry.Value;

		// A new move/scale/rotate/colour tween replaces the running one of its kind; value tweens run side by side.
		if (eKind != Kind.Value)
			foreach (iTween oTween in oTarget.GetComponents<iTween>())
				if (oTween.m_eKind == eKind)
					oTween.Dispose();

		iTween oNew = oTarget.AddComponent<iTween>();
		oNew.m_eKind = eKind;
		oNew.m_oArgs = oClean;
		oNew.m_sName = oClean["name"] as string;
		oNew.m_fTime = oNew.F("time", 1f);
		oNew.m_fDelay = oNew.F("delay", 0f);
		oNew.m_bRealTime = oClean["ignoretimescale"] is bool && (bool)oClean["ignoretimescale"];
		oNew.m_bLocal = oClean["islocal"] is bool && (bool)oClean["islocal"];
		object oEase = oClean["easetype"];
		oNew.m_eEase = oEase is EaseType ? (EaseType)oEase : oEase is string ? (EaseType)Enum.Parse(typeof(EaseType), (string)oEase) : EaseType.easeOutExpo;

		// Colours reach the children too, unless "includechildren" is false; only the parent's tween calls back.
		if (eKind == Kind.Color && !(oClean["includechildren"] is bool && !(bool)oClean["includechildren"]))
		{
			for (int i = 0; i < oTarget.transform.childCount; i++)
			{
				Hashtable oChildArgs = (Hashtable)oClean.Clone();
				oChildArgs["ischild"] = true;
				Launch(oTarget.transform.GetChild(i).gameObject, oChildArgs, eKind);
			}
		}
	}

	float F(string sKey, float fDefault)
	{
		return m_oArgs.Contains(sKey) ? Convert.ToSingle(m_oArgs[sKey]) : fDefault;
	}

	#endregion Launch

	#region Control

	public static void Stop(GameObject target)
	{
		foreach (iTween oTween in target.GetComponents<iTween>())
			oTween.Dispose();
	}

	public static void StopByName(GameObject target, string name)
	{
		foreach (iTween oTween in target.GetComponents<iTween>())
			if (oTween.m_sName == name)
				oTween.Dispose();
	}

	public static void Pause(GameObject target)
	{
		foreach (iTween oTween in target.GetComponents<iTween>())
			oTween.m_bPaused = true;
	}

	public static void Resume(GameObject target)
	{
		foreach (iTween oTween in target.GetComponents<iTween>())
			oTween.m_bPaused = false;
	}

	void Dispose()
	{
		if (m_bStopped)
			return;
		m_bStopped = true;
		Destroy(this);
	}

	#endregion Control

	#region Run

	void Update()
	{
		if (m_bPaused || m_bStopped)
			return;
		float fDelta = m_bRealTime ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!m_bStarted)
		{
			m_fDelay -= fDelta;
			if (m_fDelay > 0f)
				return;
			Begin();
			if (m_bStopped)
				return;
		}
		else
			m_fElapsed += fDelta;

		float fPercent = m_fTime > 0f ? Mathf.Min(m_fElapsed / m_fTime, 1f) : 1f;
		Apply(fPercent >= 1f ? 1f : Ease(m_eEase, fPercent));
		if (fPercent >= 1f && !m_bStopped)
		{
			Dispose();
			Call("oncomplete", m_oArgs["oncompleteparams"]);
		}
	}

	// The start values are taken when the tween starts, after its delay.
	void Begin()
	{
		m_bStarted = true;
		Call("onstart", m_oArgs["onstartparams"]);
		Transform oTrans = transform;
		switch (m_eKind)
		{
			case Kind.Move:
				Vector3 v3Current = m_bLocal ? oTrans.localPosition : oTrans.position;
				Vector3[] av3Points = m_oArgs["path"] as Vector3[];
				if (av3Points == null)
					av3Points = new Vector3[] { v3Current, (Vector3)m_oArgs["position"] };
				else if (av3Points[0] != v3Current && !(m_oArgs["movetopath"] is bool && !(bool)m_oArgs["movetopath"]))
				{
					Vector3[] av3WithStart = new Vector3[av3Points.Length + 1];
					av3WithStart[0] = v3Current;
					av3Points.CopyTo(av3WithStart, 1);
					av3Points = av3WithStart;
				}
				m_av3Path = Controls(av3Points);
				// Only moves turn "speed" into a duration here; iTween honours "speed" on its
				// other tweens too.
				if (m_oArgs.Contains("speed"))
					m_fTime = PathLength(m_av3Path, av3Points.Length) / F("speed", 1f);
				break;
			case Kind.Scale:
				m_oFrom = oTrans.localScale;
				m_oTo = (Vector3)m_oArgs["scale"];
				break;
			case Kind.Rotate:
				m_oFrom = oTrans.localRotation;
				m_oTo = new Vector3(F("x", 0f), F("y", 0f), F("z", 0f)) * 360f;
				break;
			case Kind.Color:
				// Only a Renderer's materials are tinted here; iTween also colours lights, GUI
				// textures and GUI text.
				m_oRenderer = GetComponent<Renderer>();
				Color cFrom = m_oRenderer != null ? m_oRenderer.material.color : Color.white;
				m_oFrom = cFrom;
				cFrom.a = F("alpha", cFrom.a);
				m_oTo = m_oArgs.Contains("color") ? (Color)m_oArgs["color"] : cFrom;
				break;
			case Kind.Value:
				// Only float and Vector3 values are tweened here; iTween also takes Color, Vector2
				// and Rect, which Convert.ToSingle rejects here.
				m_oFrom = m_oArgs["from"] is Vector3 ? m_oArgs["from"] : Convert.ToSingle(m_oArgs["from"]);
				m_oTo = m_oArgs["to"] is Vector3 ? m_oArgs["to"] : Convert.ToSingle(m_oArgs["to"]);
				break;
		}
	}

	void Apply(float fEased)
	{
		object oUpdateParams = m_oArgs["onupdateparams"];
		switch (m_eKind)
		{
			case Kind.Move:
				if (m_bLocal)
					transform.localPosition = Interp(m_av3Path, fEased);
				else
					transform.position = Interp(m_av3Path, fEased);
				break;
			case Kind.Scale:
				transform.localScale = (Vector3)m_oFrom + ((Vector3)m_oTo - (Vector3)m_oFrom) * fEased;
				break;
			case Kind.Rotate:
				transform.localRotation = (Quaternion)m_oFrom * Quaternion.Euler((Vector3)m_oTo * fEased);
				break;
			case Kind.Color:
				if (m_oRenderer != null)
					foreach (Material oMat in m_oRenderer.materials)
						oMat.color = Color.Lerp((Color)m_oFrom, (Color)m_oTo, fEased);
				break;
			case Kind.Value:
				if (m_oFrom is Vector3)
					oUpdateParams = (Vector3)m_oFrom + ((Vector3)m_oTo - (Vector3)m_oFrom) * fEased;
				else
					oUpdateParams = (float)m_oFrom + ((float)m_oTo - (float)m_oFrom) * fEased;
				break;
		}
		Call("onupdate", oUpdateParams);
	}

	void Call(string sKey, object oParam)
	{
		string sMethod = m_oArgs[sKey] as string;
		if (sMethod == null || m_oArgs.Contains("ischild"))
			return;
		GameObject oTarget = m_oArgs.Contains(sKey + "target") ? (GameObject)m_oArgs[sKey + "target"] : gameObject;
		if (oTarget != null)
			oTarget.SendMessage(sMethod, oParam, SendMessageOptions.DontRequireReceiver);
	}

	static float Ease(EaseType eEase, float t)
	{
		switch (eEase)
		{
			case EaseType.easeOutQuad:
				return -t * (t - 2f);
			case EaseType.easeInOutQuad:
				t *= 2f;
				return t < 1f ? t * t / 2f : -((t - 1f) * (t - 3f) - 1f) / 2f;
			case EaseType.easeInOutCubic:
				t *= 2f;
				return t < 1f ? t * t * t / 2f : ((t - 2f) * (t - 2f) * (t - 2f) + 2f) / 2f;
			case EaseType.easeOutSine:
				return Mathf.Sin(t * Mathf.PI / 2f);
			case EaseType.easeOutExpo:
				return 1f - (float)Math.Pow(2, -10f * t);
			case EaseType.easeOutBack:
				t -= 1f;
				return t * t * (2.70158f * t + 1.70158f) + 1f;
			case EaseType.easeOutBounce:
				if (t < 1f / 2.75f)
					return 7.5625f * t * t;
				if (t < 2f / 2.75f)
				{
					t -= 1.5f / 2.75f;
					return 7.5625f * t * t + .75f;
				}
				if (t < 2.5f / 2.75f)
				{
					t -= 2.25f / 2.75f;
					return 7.5625f * t * t + .9375f;
				}
				t -= 2.625f / 2.75f;
				return 7.5625f * t * t + .984375f;
			default:
				return t;
		}
	}

	#endregion Run

	#region Path

	public static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		return Interp(Controls(path), percent);
	}

	// The points with one more at each end, for the Catmull-Rom spline; a closed path wraps round.
	static Vector3[] Controls(Vector3[] av3Points)
	{
		int iLast = av3Points.Length + 1;
		Vector3[] av3Controls = new Vector3[iLast + 1];
		av3Points.CopyTo(av3Controls, 1);
		av3Controls[0] = av3Controls[1] + (av3Controls[1] - av3Controls[2]);
		av3Controls[iLast] = av3Controls[iLast - 1] + (av3Controls[iLast - 1] - av3Controls[iLast - 2]);
		if (av3Controls[1] == av3Controls[iLast - 1])
		{
			av3Controls[0] = av3Controls[iLast - 2];
			av3Controls[iLast] = av3Controls[2];
		}
		return av3Controls;
	}

	// Catmull-Rom through the controls; two points give a straight line at even speed.
	static Vector3 Interp(Vector3[] av3Controls, float t)
	{
		int iSections = av3Controls.Length - 3;
		int i = Math.Max(0, Math.Min((int)Math.Floor(t * iSections), iSections - 1));
		float u = t * iSections - i;
		Vector3 a = av3Controls[i], b = av3Controls[i + 1], c = av3Controls[i + 2], d = av3Controls[i + 3];
		return .5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
	}

	static float PathLength(Vector3[] av3Controls, int iPoints)
	{
		float fLength = 0f;
		Vector3 v3Prev = Interp(av3Controls, 0f);
		int iSteps = iPoints * 20;
		for (int i = 1; i <= iSteps; i++)
		{
			Vector3 v3Point = Interp(av3Controls, (float)i / iSteps);
			fLength += Vector3.Distance(v3Prev, v3Point);
			v3Prev = v3Point;
		}
		return fLength;
	}

	#endregion Path
}
