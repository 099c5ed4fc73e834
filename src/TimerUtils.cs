// One-shot timer component: Start(seconds, callback) calls back once when the time has run out; it can be paused, discarded or finished at once.
using UnityEngine;

public class TimerUtils : MonoBehaviour
{
	private System.Action	m_actCallback	= null;
	private float			m_fDuration		= 0f;
	private float			m_fActualTime	= 0f;		// Seconds elapsed since Start
	private bool			m_bRunning		= false;
	private bool			m_bPaused		= false;
	private bool			m_bRealTime		= false;

	public bool IsRunning { get { return m_bRunning; } }
	public bool IsPaused { get { return m_bRunning && m_bPaused; } }

	// bRestart: a running timer starts again with these values (without it, a running timer goes on and this call is ignored).
	// bRealTime: counts unscaled time, so it runs on while the game is paused with timeScale 0.
	public void Start(float fSeconds, System.Action actCallback, bool bRestart = false, bool bRealTime = false)
	{
		// Starting a timer that is already running without bRestart keeps its old duration and
		// callback; the new ones are dropped.
		if (m_bRunning && !bRestart)
			return;
		m_actCallback = actCallback;
		m_fDuration = fSeconds;
		m_fActualTime = 0f;
		m_bRealTime = bRealTime;
		m_bPaused = false;
		m_bRunning = true;
	}

	public void Pause()
	{
		// Pause on a stopped timer does nothing, and Start clears any pause.
		m_bPaused = m_bRunning;
	}

	public void UnPause()
	{
		m_bPaused = false;
	}

	public void Discard()
	{
		m_bRunning = false;
		m_bPaused = false;
	}

	public void FinishTimer()
	{
		if (!m_bRunning)
			return;
		Discard();
		if (m_actCallback != null)
			m_actCallback();
	}

	public float GetActualTime()
	{
		return m_fActualTime;
	}

	private void Update()
	{
		if (!m_bRunning || m_bPaused)
			return;
		m_fActualTime += m_bRealTime ? Time.unscaledDeltaTime : Time.deltaTime;
		// FinishTimer clears the running state before calling back, so the callback may Start this
		// timer again.
		if (m_fActualTime >= m_fDuration)
			FinishTimer();
	}
}
