// Stand-in for Animation, AnimationState and AnimationClip: clip playback state on the game clock, nothing is animated.
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
		public WrapMode wrapMode;
	}

	public class AnimationState
	{
		internal AnimationClip m_oClip;
		internal bool m_bEnabled;
		float m_fTime, m_fRef, m_fSpeed = 1f;
		public string name;
		public WrapMode wrapMode;

		public float length { get { return m_oClip.length; } }
		public float time
		{
			get { return m_bEnabled ? m_fTime + (Time.time - m_fRef) * m_fSpeed : m_fTime; }
			set { m_fTime = value; m_fRef = Time.time; }
		}
		public float normalizedTime { get { return time / length; } set { time = value * length; } }
		public float speed
		{
			get { return m_fSpeed; }
			set { time = time; m_fSpeed = value; }
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public WrapMode wrapMode;
		List<AnimationState> m_aoStates = new List<AnimationState>();
		Animation m_oOwner;

		List<AnimationState> States
		{
			get
			{
				if (m_oOwner != this)
				{
					m_aoStates = m_aoStates.ConvertAll(o => new AnimationState { m_oClip = o.m_oClip, name = o.name, wrapMode = o.wrapMode });
					m_oOwner = this;
				}
				return m_aoStates;
			}
		}
		public AnimationState this[string sName] { get { return States.Find(o => o.name == sName); } }
		public IEnumerator GetEnumerator() { return States.GetEnumerator(); }
		public int GetClipCount() { return States.Count; }
		public AnimationClip GetClip(string sName) { AnimationState o = this[sName]; return o != null ? o.m_oClip : null; }
		public void AddClip(AnimationClip oClip, string sName)
		{
			States.RemoveAll(o => o.name == sName);
			m_aoStates.Add(new AnimationState { m_oClip = oClip, name = sName, wrapMode = oClip.wrapMode });
		}

		bool Running(AnimationState o)
		{
			WrapMode eMode = o.wrapMode != WrapMode.Default ? o.wrapMode : wrapMode;
			if (o.m_bEnabled && eMode != WrapMode.Loop && eMode != WrapMode.PingPong && eMode != WrapMode.ClampForever
				&& (o.speed >= 0f ? o.time >= o.length : o.time <= 0f))
			{
				o.time = 0f;
				o.m_bEnabled = false;
			}
			return o.m_bEnabled;
		}
		public bool isPlaying { get { return States.Exists(Running); } }
		public bool Play()
		{
			if (clip == null) return false;
			if (GetClip(clip.name) == null) AddClip(clip, clip.name);
			return Play(clip.name);
		}
		/// <summary>
		/// The PlayMode is ignored, and every other state is always stopped, as with StopAll, since
		/// this stub has no layers.
		/// </summary>
		public bool Play(string sName, PlayMode eMode) { return Play(sName); }
		public bool Play(string sName)
		{
			AnimationState oState = this[sName];
			if (oState == null)
			{
				Debug.LogWarning("The animation state " + sName + " could not be played because it couldn't be found!");
				return false;
			}
			bool bRunning = Running(oState);
			foreach (AnimationState o in m_aoStates)
			{
				if (o != oState) { o.m_bEnabled = false; o.time = 0f; }
			}
			if (!bRunning) oState.time = 0f;
			oState.m_bEnabled = true;
			return true;
		}
		public void Stop()
		{
			foreach (AnimationState o in States) { o.m_bEnabled = false; o.time = 0f; }
		}
		/// <summary>
		/// Does nothing here; Unity's Sample applies the current state of each enabled clip to the
		/// object.
		/// </summary>
		public void Sample()
		{
		}
	}
}
