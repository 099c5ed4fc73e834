/*
 * Runs a timed power-up. Start adds the timer and audio source, so Launch only works after Start
 * has run. Launch marks the power-up active, raises Launched, lowers the level music, plays the
 * sound and starts the timer. When the timer ends it calls FinishLaunch, which resets the power-up
 * and raises LaunchFinished. Game pause and unpause hold and resume both the timer and the sound.
 * Match end and restart go through StopPowerUp, which resets without raising LaunchFinished.
 */
using UnityEngine;

public class BasePowerUp : MonoBehaviour
{
    /// <summary>
    /// Parameterless callback type shared by both events; each event is null-checked before it is
    /// raised.
    /// </summary>
    public delegate void PowerUpEvents();
    public event PowerUpEvents Launched;
    public event PowerUpEvents LaunchFinished;

    [SerializeField]
    protected float m_fPowerUpDuration;
    [SerializeField]    
    protected AudioClip m_oPowerUpSound;
    [SerializeField]
    protected PowerUpManager.ePowerUpType m_ePowerUpType;

    /// <summary>
    /// True from Launch until Reset. It blocks a second Launch while running and makes the pause
    /// handlers ignore an idle power-up.
    /// </summary>
    protected bool m_bIsActive;
    protected TimerUtils m_oTimer;
    protected AudioSource m_oAudioSource;

    /// <summary>
    /// Passed with the fade time both to the music lowering in Launch and to the restore in Reset,
    /// so both calls get the same values.
    /// </summary>
    [SerializeField]
    protected float m_fLevelMusicDump = 0.5f;
    [SerializeField]
	protected float m_fFadeTimeForPUUsage = 0.25f;

    protected virtual void Start()
    {
        m_oTimer = this.gameObject.AddComponent<TimerUtils>();
        m_oAudioSource = this.gameObject.AddComponent<AudioSource>();
    }

    protected virtual void OnEnable()
    {
        if (GameManager.IsAvailable)
        {
            GameManager.Instance.OnPause += Pause;
            GameManager.Instance.OnUnpause += UnPause;

            // Match end and restart stop a running power-up without raising LaunchFinished.
            GameManager.Instance.OnMatchFinished += StopPowerUp;
            GameManager.Instance.OnRestartMatch += StopPowerUp;
        }
    }
    protected virtual void OnDisable()
    {
        if (GameManager.IsAvailable)
        {
            GameManager.Instance.OnPause -= Pause;
            GameManager.Instance.OnUnpause -= UnPause;

            GameManager.Instance.OnMatchFinished -= StopPowerUp;
            GameManager.Instance.OnRestartMatch -= StopPowerUp;
        }
    }


    public virtual void Launch()
    {
        if (!m_bIsActive)
        {
            m_bIsActive = true;
            
            if (Launched != null)
            {
                Launched();
            }

            LevelsManager.Instance.DecreaseLevelMusicVolume(m_fLevelMusicDump, m_fFadeTimeForPUUsage);
            SoundManager.Instance.PlaySound(m_oAudioSource, m_oPowerUpSound);

            // When the duration elapses, the timer calls FinishLaunch.
            m_oTimer.Start(m_fPowerUpDuration, FinishLaunch);
        }
    }

    protected virtual void Pause()
    {
        if (m_bIsActive && m_oTimer.IsRunning)
        {
			m_oTimer.Pause();            
            SoundManager.Instance.PauseSound(m_oAudioSource);
        }
    }
    protected virtual void UnPause()
    {
		if (m_bIsActive && m_oTimer.IsPaused)
		{
			m_oTimer.UnPause();
            SoundManager.Instance.ResumeSound(m_oAudioSource);
        }
    }

    public virtual void FinishLaunch()
    {
        if (m_bIsActive)
        {
            Reset();
            
            if (LaunchFinished != null)
            {
                LaunchFinished();
            }
        }        
    }
    private void Reset()
    {
        CirclesManager.Instance.RestoreTouch();
        LevelsManager.Instance.ResetLevelMusicVolume(m_fLevelMusicDump, m_fFadeTimeForPUUsage);

        m_bIsActive = false;
    }

    /// <summary>
    /// The reset runs whether or not the power-up is active; the timer is discarded only while it
    /// is still running.
    /// </summary>
    protected virtual void StopPowerUp()
    {
        Reset();

        if (m_oTimer.IsRunning)
        {
            m_oTimer.Discard();
        }
    }
    public int GetPowerUpType()
    {
        return (int)m_ePowerUpType;
    }
    public virtual bool IsActive()
    {
        return m_bIsActive;
    }
}
