// Stand-in for ParticleSystem (Unity 4/5 API) and the legacy ParticleEmitter: emission state on the game clock, no particles drawn.
namespace UnityEngine
{
	public enum ParticleSystemSimulationSpace { Local = 0, World = 1 }

	public class ParticleSystem : Component
	{
		public float duration = 5f, startLifetime = 5f, startSize = 1f, startRotation;
		public Color startColor = Color.white;
		public bool loop = true;
		public ParticleSystemSimulationSpace simulationSpace;
		int m_iState;
		float m_fStart = float.NegativeInfinity, m_fStopAt = float.NegativeInfinity, m_fPausedAt;

		float Now { get { return m_iState == 2 ? m_fPausedAt : Time.time; } }
		float AliveEnd { get { return (loop ? m_fStopAt : Mathf.Min(m_fStopAt, m_fStart + duration)) + startLifetime; } }

		public bool isPlaying { get { return m_iState == 1 && Time.time < AliveEnd; } }
		public bool isPaused { get { return m_iState == 2; } }
		public bool IsAlive() { return IsAlive(true); }
		/// <summary>
		/// The flag is ignored; Unity with true also checks child systems.
		/// </summary>
		public bool IsAlive(bool bWithChildren) { return Now < AliveEnd; }
		public void Play(bool bWithChildren)
		{
			if (m_iState == 2)
			{
				m_fStart += Time.time - m_fPausedAt;
				m_fStopAt += Time.time - m_fPausedAt;
			}
			else if (!isPlaying)
			{
				m_fStart = Time.time;
				m_fStopAt = float.PositiveInfinity;
			}
			m_iState = 1;
		}
		public void Pause(bool bWithChildren)
		{
			if (m_iState == 2) return;
			m_fPausedAt = Time.time;
			m_iState = 2;
		}
		public void Stop(bool bWithChildren)
		{
			if (m_iState == 2) Play(true);
			m_fStopAt = Mathf.Min(m_fStopAt, Time.time);
			m_iState = 0;
		}
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		/// <summary>
		/// Always 0: no particles exist here, unlike Unity's live count.
		/// </summary>
		public int particleCount { get { return 0; } }
	}
}
