// Stand-in for AudioClip, AudioSource and the audio filters: state holders on the game clock (Time.time), no sound.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; } = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop;
		bool m_bPlaying, m_bPaused;
		float m_fStart, m_fPausedAt, m_fOneShotEnd = float.NegativeInfinity;

		/// <summary>
		/// Pitch is ignored and Time.time follows Time.timeScale, so playback here slows with
		/// timeScale and never speeds up with pitch; Unity's audio runs at a pitch-scaled rate
		/// whatever the timeScale.
		/// </summary>
		float Now { get { return m_bPaused ? m_fPausedAt : Time.time; } }
		float Length { get { return clip != null ? clip.length : 0f; } }

		public float time
		{
			get
			{
				if (!m_bPlaying) return 0f;
				float f = Mathf.Max(0f, Now - m_fStart);
				return loop && Length > 0f ? Mathf.Repeat(f, Length) : Mathf.Min(f, Length);
			}
			set { m_fStart = Now - value; }
		}
		public bool isPlaying
		{
			get
			{
				if (m_bPlaying && !loop && Now - m_fStart >= Length) m_bPlaying = false;
				return !m_bPaused && (m_bPlaying || Time.time < m_fOneShotEnd);
			}
		}
		public void Play()
		{
			if (m_bPaused) UnPause();
			else PlayDelayed(0f);
		}
		public void PlayDelayed(float fDelay)
		{
			m_bPlaying = clip != null;
			m_bPaused = false;
			m_fStart = Time.time + fDelay;
		}
		public void PlayOneShot(AudioClip oClip)
		{
			if (oClip != null) m_fOneShotEnd = Mathf.Max(m_fOneShotEnd, Time.time + oClip.length);
		}
		public void Stop() { m_bPlaying = m_bPaused = false; m_fOneShotEnd = float.NegativeInfinity; }
		public void Pause()
		{
			if (!m_bPaused) m_fPausedAt = Time.time;
			m_bPaused = true;
		}
		void UnPause()
		{
			if (!m_bPaused) return;
			m_fStart += Time.time - m_fPausedAt;
			m_fOneShotEnd += Time.time - m_fPausedAt;
			m_bPaused = false;
		}
	}

	public class AudioEchoFilter : Behaviour
	{
		public float wetMix = 1f;
	}

	public class AudioHighPassFilter : Behaviour
	{
		public float cutoffFrequency = 5000f;
	}
}
