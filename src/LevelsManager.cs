/*
 * Loads the selected level's data and drives the level's music and audio effects. Start adds three
 * TimerUtils components and, one second later, LoadLevel picks a level index; SetCurrentLevel
 * spawns that level's background and schedules LoadXML. LoadXML parses the current and next
 * level's JSON text, taken from CirclesManager, into LevelInfo and the next-level tower and
 * power-up lists, then asks the circle, tower, game and enemy managers to build the level and
 * starts the intro. Music plays on two sources, index 0 for level music and index 1 for intro and
 * transition sounds, with iTween tweens calling volume setters by name. GameManager pause events
 * either fade music or make Update ramp echo and high-pass filters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Holds one level's parsed data in m_oLevelsInfo; most getters below read it without a null check,
/// so they are meant for use after ReadLevelsFromXML has run.
/// </summary>
public class LevelsManager : Singleton<LevelsManager>
{
	/// <summary>
	/// One enemy appearance within a wave, read from a "spawn" entry; its m_fTime values are also
	/// summed into the next wave's start time.
	/// </summary>
	public class Spawn
	{
		public int m_iPoint;
		public int m_iEnemyType;
		public string m_sEnemyStage;	//Nuovissimo, Nuovo, Normale, Vecchio, Vecchissimo
		public float m_fTime;
	}

	/// <summary>
	/// m_fInitTime keeps the raw "-timeBeforeStart" value, while m_fTimeBeforeStart also adds the
	/// previous wave's spawn times (see ReadLevelsFromXML).
	/// </summary>
	public class Wave
	{
		public List<Spawn> m_aoSpawn;
		public float m_fTimeBeforeStart;
		public float m_fInitTime;
	}

	/// <summary>
	/// Maps slot names such as "Slot_3" to the wave number from which that slot is enabled.
	/// </summary>
	public class CircleInfo
	{
		public Dictionary<string, int> m_aoSlotEnabling;
	}

	public class LevelInfo
	{
		public List<Wave> m_aoWaves;
		public List<int> m_aiTowersAvaiable;
		public List<CircleInfo> m_aoCircleInfos;
		public int m_iLevelLives;
		public int m_iNumOfCircles;
		public int m_iInitialMoney;
		public int m_iMoneyForSkip;
		public int m_iExtraSlots;
	}

	/// <summary>
	/// Created on the first parse and reused afterwards; its lists are cleared and refilled on each
	/// parse.
	/// </summary>
	private LevelInfo m_oLevelsInfo;

	private const string m_ksLevelsXMLName = "Levels_Data_";
	/// <summary>
	/// Prefixed to each slot "-id" from the level data so the dictionary keys take the form "Slot_"
	/// plus the id.
	/// </summary>
	private const string m_ksSlotObjectName = "Slot_";
	private const float m_fCutOffMax = 0f;
	private const int mk_iExtractOffset = 6;
	
	/// <summary>
	/// -1 means no level set yet, which makes SetCurrentLevel do a full load.
	/// </summary>
	private int m_iCurrentLevel = -1;
	
	/// <summary>
	/// Indexed by level number; each entry names either a prefab under Resources "Bkg/" or a scene
	/// loaded additively.
	/// </summary>
	[SerializeField]
	private string[] m_asLevelBackgrounds;

	[SerializeField]
	private AdviceManager m_oAdviceManager;

	/// <summary>
	/// Used in the editor when not -1, and as the PlayerPrefs default everywhere else.
	/// </summary>
	[SerializeField]
	private int m_iDebugLevelToLoad;

	[SerializeField]
	private GameObject m_oLoadingGUI;

	[SerializeField]
	private LevelLoader m_oLevelLoader;
	

	[SerializeField]
	private AudioClip m_oWaitingPlayLoop;

	[SerializeField]
	private AudioClip m_oIntroMusic;

	/// <summary>
	/// Index 0 carries level music and the waiting loop, index 1 the intro and final-wave
	/// transition; the code needs at least two entries.
	/// </summary>
	[SerializeField]
	private AudioSource[] m_aoAudioSource;

	[SerializeField]
	private AudioClip m_oFinalWaveStartSound;

	[SerializeField]
	private AudioEchoFilter m_oEchoFilter;

	[SerializeField]
	private AudioHighPassFilter m_oHighPassFilter;

	[SerializeField]
	private AudioSource m_oUbaldoAudioSource;

	/// <summary>
	/// High-pass cutoff frequency reached when the circle-pause effect has fully faded in.
	/// </summary>
	[SerializeField]
	private float m_fCutOffRigth = 1200f;

	[SerializeField]
	private float m_fCutOffFadeTime = 1f;

	[SerializeField]
	private float m_fEchoFilterFadeTime = 1.5f;

	[SerializeField]
	private GameObject m_oVideoTarget;

	/// <summary>
	/// Both lists are filled by ReadNextLevelFromXML, which appends, and are cleared by LoadXML
	/// before each parse.
	/// </summary>
	private List<int> m_aiNextLevelTowersAvailable = new List<int>();
	private List<int> m_aiNextPUAvailable = new List<int>();

	private TextAsset m_oLevelsXML;	//L'XML del livello corrente
	private TextAsset m_oNextLevelsXML;	//L'XML del livello successivo
	private GameObject m_oCurrentBackground;

	/// <summary>
	/// Set by PlayLevelMusic and cleared by Start and RestartLevel; UnPause uses it to choose
	/// between resuming level music and resuming the intro.
	/// </summary>
	private bool m_bIntroMusicEnded = false;
	
	//Fade
	private float m_fFadeElapsedTime;
	/// <summary>
	/// Update steps the fade only when exactly one of these two flags is set.
	/// </summary>
	private bool m_bEffectFadingIn;
	private bool m_bEffectFadingOut;
	
	[SerializeField]
	private float m_fFadeOutMusicTime;

	[SerializeField]
	private float m_fFadeOutMusicTimeForPause;

	[SerializeField]
	private float m_fTacticalPauseMusicDumpenedValue;
	
	/// <summary>
	/// Set when PauseForCircle paused a playing intro, so UnPauseForCircle restarts the intro
	/// instead of fading the effects out.
	/// </summary>
	private bool m_bResumeIntroMusic;
	
	//Coroutine danger =)
	private TimerUtils m_oTimer;
	private TimerUtils m_oAudioTimer;
	private TimerUtils m_oAudioIntroTimer;
	/// <summary>
	/// Set by the Discard methods so a web request coroutine that is still waiting drops its
	/// result.
	/// </summary>
	private bool m_bStopCoroutine;
	
	//Color
	private readonly Color m_cWorld1 = new Color( 1f / 255f, 1f / 255f, 93f / 255f );
	private readonly Color m_cWorld2 = new Color( 71f / 255f, 45f / 255f, 24f / 255f );
	private readonly Color m_cWorld3 = new Color( 4f / 255f, 42f / 255f, 0f );
	private readonly Color m_cWorld4 = new Color( 53f / 255f, 19f / 255f, 50f / 255f );
	private readonly Color m_cWorld5 = new Color( 74f / 255f, 0f, 0f );
	private readonly Color m_cWorld6 = new Color( 9f / 255f, 21f / 255f, 20f / 255f );
	
//Delegates
	public delegate void LevelSelected();
	/// <summary>
	/// Raised after a level is parsed, when the same level is selected again, and on restart.
	/// </summary>
	public event LevelSelected OnLevelSelected;
	
	


//Awake
	protected static new string m_sName = "LevelsManager";
	
	/// <summary>
	/// Subscribes to four GameManager events; OnDisable removes the same four.
	/// </summary>
	private void OnEnable()
	{
		GameManager.Instance.OnPause += Pause;
		GameManager.Instance.OnUnpause += UnPause;
			
		GameManager.Instance.OnPauseForCircleRotation += PauseForCircle;
		GameManager.Instance.OnUnpauseForCircleRotation += UnPauseForCircle;
	}
	
	protected override void OnDisable()
	{
		// Only a background created from a prefab is tracked here; a background loaded as an
		// additive scene is not destroyed by this code.
		if ( m_oCurrentBackground != null )
		{
			Destroy( m_oCurrentBackground );
			m_oCurrentBackground = null;
		}
		
		// Unsubscribing happens only when GameManager.IsAvailable reports true.
		if ( GameManager.IsAvailable )
		{
			GameManager.Instance.OnPause -= Pause;
			GameManager.Instance.OnUnpause -= UnPause;
			
			GameManager.Instance.OnPauseForCircleRotation -= PauseForCircle;
			GameManager.Instance.OnUnpauseForCircleRotation -= UnPauseForCircle;
		}
			
		base.OnDisable();
	}
	
//Start
	private void Start()
	{	
		// m_oTimer schedules level loading, m_oAudioTimer stops the final-wave transition sound,
		// and m_oAudioIntroTimer plays the intro bells, each on its own timer.
		m_oTimer = gameObject.AddComponent<TimerUtils>();
		m_oAudioTimer = gameObject.AddComponent<TimerUtils>();
		m_oAudioIntroTimer = gameObject.AddComponent<TimerUtils>();

		//Carichiamo il livello selezionato dalla mappa
		m_oTimer.Start( 1f, new Action( LoadLevel ) );

		// Filters stay enabled but are neutral, with zero wet mix and zero cutoff, until a circle
		// pause fades them in.
		m_oEchoFilter.enabled = true;
		m_oHighPassFilter.enabled = true;

		m_oEchoFilter.wetMix = 0;
		m_oHighPassFilter.cutoffFrequency = 0;

		m_oVideoTarget.GetComponent<Renderer>().enabled = false;
		m_bIntroMusicEnded = false;
	}

	private void Update()
	{
		//Più o meno è come una coroutine, ma è pulita
		if ( m_bEffectFadingIn && !m_bEffectFadingOut )
		{
			// Advances the circle-pause filter fade by one frame.
			ComputeEffectFadeIn();
		}
		else if ( !m_bEffectFadingIn && m_bEffectFadingOut )
		{
			ComputeEffectFadeOut();
		}
	}

	/// <summary>
	/// Stops both sources before looping the waiting clip on source 0, so it replaces any level or
	/// intro music.
	/// </summary>
	private void PlayWaitingLoop()
	{
		m_aoAudioSource[0].Stop();
		m_aoAudioSource[1].Stop();
		SoundManager.Instance.PlaySound( m_aoAudioSource[0], m_oWaitingPlayLoop, true );
	}

//Musica
	public void FadeOutLevelMusic( float fFromValue )
	{
		// Tweens source 0 from fFromValue to 0 over m_fFadeOutMusicTime, then StopLevelMusic stops
		// it and restores its volume; iTween finds the callbacks by method name, so renaming them
		// breaks the fade.
		iTween.ValueTo( gameObject, iTween.Hash( "from", fFromValue, "to", 0f, "time", m_fFadeOutMusicTime, "onupdate", "UpdateMusicVolume", "onupdatetarget", gameObject,
			"oncomplete", "StopLevelMusic", "oncompletetarget", gameObject ) );
	}
	
	public void FadeInLevelMusic( float fToValue )
	{
		iTween.ValueTo( gameObject, iTween.Hash( "from", 0f, "to", fToValue, "time", m_fFadeOutMusicTime, "onupdate", "UpdateMusicVolume", "onupdatetarget", gameObject ) );
	}
	
	/// <summary>
	/// Same fade as FadeOutLevelMusic, with the same duration, but it ends by pausing, so UnPause
	/// can resume from the same position.
	/// </summary>
	public void FadeOutLevelMusicForPause( float fFromValue )
	{
		iTween.ValueTo( gameObject, iTween.Hash( "from", fFromValue, "to", 0f, "time", m_fFadeOutMusicTime, "onupdate", "UpdateMusicVolume", "onupdatetarget", gameObject,
			"oncomplete", "PauseLevelMusic", "oncompletetarget", gameObject ) );
	}
	
	/// <summary>
	/// Fades the m_oUbaldoAudioSource volume to 0 and then stops that source.
	/// </summary>
	public void FadeOutUbaldo( float fFromValue )
	{
		iTween.ValueTo( gameObject, iTween.Hash( "from", fFromValue, "to", 0f, "time", m_fFadeOutMusicTime, "onupdate", "UpdateUbaldoVolume", "onupdatetarget", gameObject,
			"oncomplete", "StopUbaldoAudio", "oncompletetarget", gameObject ) );
	}
	
	public void FadeInUbaldo( float fToValue )
	{
		iTween.ValueTo( gameObject, iTween.Hash( "from", 0f, "to", fToValue, "time", m_fFadeOutMusicTime, "onupdate", "UpdateUbaldoVolume", "onupdatetarget", gameObject ) );
	}

	/// <summary>
	/// Always starts from volume 1 whatever the current volume is; targets outside 0..1 are logged
	/// and ignored, and no tween starts.
	/// </summary>
	public void	DecreaseLevelMusicVolume( float fNewValue, float fTime )
	{
		if ( fNewValue < 0f || fNewValue > 1f )
		{
			Debug.LogError( "Invalid Volume Parameter" );
			return;
		}
		
		iTween.ValueTo( gameObject, iTween.Hash( "from", 1f, "to", fNewValue, "time", fTime, "onupdate", "UpdateMusicVolume", "onupdatetarget", gameObject ) );
	}
	
	/// <summary>
	/// Has no range check on fNewValue, unlike the level-music version.
	/// </summary>
	public void DecreaseUbaldoVolume( float fNewValue, float fTime )
	{
		iTween.ValueTo( gameObject, iTween.Hash( "from", 1f, "to", fNewValue, "time", fTime, "onupdate", "UpdateUbaldoVolume", "onupdatetarget", gameObject ) );
	}

	/// <summary>
	/// Tweens level music from fCurrentValue back to 1; a start value outside 0..1 is logged and
	/// ignored.
	/// </summary>
	public void	ResetLevelMusicVolume( float fCurrentValue, float fTime )
	{
		if ( fCurrentValue < 0f || fCurrentValue > 1f )
		{
			Debug.LogError( "Invalid Volume Parameter" );
			return;
		}
		
		iTween.ValueTo( gameObject, iTween.Hash( "from", fCurrentValue, "to", 1f, "time", fTime, "onupdate", "UpdateMusicVolume", "onupdatetarget", gameObject ) );
	}
	
	public void ResetUbaldoVolume( float fCurrentValue, float fTime )
	{
		iTween.ValueTo( gameObject, iTween.Hash( "from", fCurrentValue, "to", 1f, "time", fTime, "onupdate", "UpdateUbaldoVolume", "onupdatetarget", gameObject ) );
	}

	/// <summary>
	/// Level 0 gets no intro music, since StartIntro plays a movie there; other levels stop level
	/// music and start the intro from 0 s.
	/// </summary>
	public void PlayIntroMusic()
	{
		//intro
		if ( m_iCurrentLevel != 0 )
		{
			m_aoAudioSource[0].Stop();	//Stoppo la music del level
			m_aoAudioSource[1].time = 0f;
			SoundManager.Instance.PlaySound( m_aoAudioSource[1], m_oIntroMusic );
		}
	}
	
	/// <summary>
	/// Plays circle 0's level music from the start and marks the intro as over; it clears the fade
	/// flags and elapsed time but leaves the filter values as they are.
	/// </summary>
	public void PlayLevelMusic()
	{
		m_bIntroMusicEnded = true;
		
		//Fade
		m_aoAudioSource[0].time = 0f;
		
		SoundManager.Instance.PlaySound( m_aoAudioSource[0], CirclesManager.Instance.GetCircle( 0 ).m_oLevelMusic );
		
		m_fFadeElapsedTime = 0f;
		m_bEffectFadingIn = false;
		m_bEffectFadingOut = false;
	}
	
	public void StopIntroMusic()
	{
		m_aoAudioSource[1].Stop();
	}

	public void StopLevelMusic()
	{
		// Volume goes back to 1 so the next play after a fade-out is not silent.
		m_aoAudioSource[0].volume = 1f;
		m_aoAudioSource[0].Stop();
	}
	
	public void PauseLevelMusic()
	{
		m_aoAudioSource[0].Pause();
	}
	
	private void StopUbaldoAudio()
	{
		m_oUbaldoAudioSource.Stop();
	}

//Pause
	private void Pause()
	{
		// In tactical pause the music is already lowered, so the fade starts from that value; for
		// example, with a value of 0.3 the pause fades 0.3 to 0 instead of jumping to 1 first.
		float fVolume = GameManager.Instance.IsInTacticalPause() ? m_fTacticalPauseMusicDumpenedValue : 1f;
				
		PauseIntro();
		
		//level
		if ( m_aoAudioSource[0].isPlaying )
		{
			FadeOutLevelMusicForPause( fVolume );
		}
		if ( m_oUbaldoAudioSource.isPlaying )
		{
			FadeOutUbaldo( fVolume );
		}
	}
		
	/// <summary>
	/// Pauses the intro only if it is playing.
	/// </summary>
	private void PauseIntro()
	{
		//intro
		if ( m_aoAudioSource[1].isPlaying )
		{
			m_aoAudioSource[1].Pause();
		}
	}
	
	private void ResumeIntro()
	{
		// Level 0 has no intro music, and during tactical pause the intro stays paused.
		if ( m_iCurrentLevel != 0 && !GameManager.Instance.IsInTacticalPause() )
		{
			// Source 1 may hold another clip; the intro clip is assigned only when it differs.
			if ( m_aoAudioSource[1].clip != m_oIntroMusic )
			{
				m_aoAudioSource[1].clip = m_oIntroMusic;
			}

			// Aligns the intro with the wave countdown: with a 20 s clip and 8 s to the next wave,
			// playback resumes at 20 − 8 − 1.5 = 10.5 s, so the clip ends 1.5 s after the wave
			// starts.
			float fTime = m_aoAudioSource[1].clip.length - SpawnManager.Instance.TimeBeforeNextWave - 1.5f;

			SoundManager.Instance.ResumeSound( m_aoAudioSource[1] );
			m_aoAudioSource[1].time = fTime;
		}
	}
	
	/// <summary>
	/// In the level-music phase, picks the final-wave or normal clip from SpawnManager.IsFinalWave,
	/// resumes it and fades level and m_oUbaldoAudioSource volume back in; otherwise it resumes the
	/// intro.
	/// </summary>
	private void UnPause()
	{
		//Io so che è scemo ma non me ne frega kazzo
		if ( m_bIntroMusicEnded )
		{
			if ( SpawnManager.Instance.IsFinalWave )
			{
				if ( m_aoAudioSource[0].clip != CirclesManager.Instance.GetCircle( 0 ).m_oLevelFinalMusic )	//quella è messa in cache, non si carica ogni volta
				{
					m_aoAudioSource[0].clip = CirclesManager.Instance.GetCircle( 0 ).m_oLevelFinalMusic;
				}
			}
			else if ( m_aoAudioSource[0].clip != CirclesManager.Instance.GetCircle( 0 ).m_oLevelMusic )	//quella è messa in cache, non si carica ogni volta
			{
				m_aoAudioSource[0].clip = CirclesManager.Instance.GetCircle( 0 ).m_oLevelMusic;
			}

			SoundManager.Instance.ResumeSound( m_aoAudioSource[0] );

			// Fades back to the lowered tactical-pause volume if that pause is still active,
			// otherwise to 1.
			float fVolume = GameManager.Instance.IsInTacticalPause() ? m_fTacticalPauseMusicDumpenedValue : 1f;
			FadeInLevelMusic( fVolume );
			FadeInUbaldo( fVolume );
		}
		else
		{
			ResumeIntro();
		}
	}
	
//FadeInOut
	private void ComputeEffectFadeIn()
	{
		// Uses unscaled time so the fade advances even when game time is slowed or stopped.
		m_fFadeElapsedTime += Time.unscaledDeltaTime;	//sostituito con unscaled per forza
		
		// Stops once both durations have passed and clamps elapsed to the longer one, so a
		// fade-out starts from the full state; with 1.5 s echo and 1 s cutoff, the cutoff reaches
		// its target at 1 s with echo at 0.67, and the fade ends at 1.5 s.
		if ( m_fFadeElapsedTime >= m_fEchoFilterFadeTime && m_fFadeElapsedTime >= m_fCutOffFadeTime )
		{
			m_fFadeElapsedTime = Mathf.Max( m_fEchoFilterFadeTime, m_fCutOffFadeTime );
			m_bEffectFadingIn = false;
		}
		
		float fEchoPercentage = ( m_fFadeElapsedTime ) / m_fEchoFilterFadeTime;
		float fCutOffPercentage = ( m_fFadeElapsedTime ) / m_fCutOffFadeTime;
		
		if ( fEchoPercentage > 1f )
			fEchoPercentage = 1f;
			
		if ( fCutOffPercentage > 1f )
			fCutOffPercentage = 1f;
		
		m_oEchoFilter.wetMix = fEchoPercentage;
		m_oHighPassFilter.cutoffFrequency = Mathf.Lerp( 0f, m_fCutOffRigth, fCutOffPercentage );
	}
	
	private void ComputeEffectFadeOut()
	{
		// Counts elapsed back down to 0, so the fade-out takes as long as the fade-in that
		// preceded it.
		m_fFadeElapsedTime -= Time.unscaledDeltaTime;	//sostituito con unscaled per forza
		
		if ( m_fFadeElapsedTime <= 0f )
		{
			m_fFadeElapsedTime = 0f;
			m_bEffectFadingOut = false;
		}
		
		float fEchoPercentage = ( m_fFadeElapsedTime ) / m_fEchoFilterFadeTime;
		float fCutOffPercentage = ( m_fFadeElapsedTime ) / m_fCutOffFadeTime;
		
		// When the echo time is the shorter of the two, this ratio exceeds 1 early in the fade-out
		// and 0.5 is used instead.
		if ( fEchoPercentage > 1f )
			fEchoPercentage = 0.5f;
			
		// With the defaults, the cutoff ratio stays clamped at 1 for the first 0.5 s of the
		// fade-out, until elapsed drops below the 1 s cutoff time.
		if ( fCutOffPercentage > 1f )
			fCutOffPercentage = 1f;
		
		m_oEchoFilter.wetMix = fEchoPercentage;
		m_oHighPassFilter.cutoffFrequency = Mathf.Lerp( 0f, m_fCutOffRigth, fCutOffPercentage );
	}
	
	private void PauseForCircle()
	{
		//Mettiamo in pausa invece la musica se è in esecuzione il tutorial, così con l'input production basta mettere il controller anche lì
		//(e forse se mettessimo in pausa la musica invece che fare lo sporco tricchetto sarebbe pure meglio...)
		if ( m_aoAudioSource[1].isPlaying )
		{
			m_aoAudioSource[1].Pause();
			m_bResumeIntroMusic = true;
		}
		else
		{
			// Resets the filters to neutral before starting the fade-in, so the ramp always starts
			// from zero.
			m_oEchoFilter.wetMix = 0;
			m_oHighPassFilter.cutoffFrequency = 0;
			m_bEffectFadingIn = true;
			m_bEffectFadingOut = false;
		}
	}
	
	private void UnPauseForCircle()
	{
		if ( m_bResumeIntroMusic )
		{
			// Restores the cached position after PlaySound, so the intro continues where it was
			// paused.
			float fCachedTime = m_aoAudioSource[1].time;
			SoundManager.Instance.PlaySound( m_aoAudioSource[1], m_oIntroMusic );
			m_aoAudioSource[1].time = fCachedTime;
			m_bResumeIntroMusic = false;
		}
		else
		{
			m_bEffectFadingIn = false;
			m_bEffectFadingOut = true;
		}
	}
	
	/// <summary>
	/// Lowers level and m_oUbaldoAudioSource volume from 1 to the configured value over
	/// m_fFadeOutMusicTimeForPause and pauses the intro.
	/// </summary>
	public void DumpMusicForTacticalPause()
	{		
		PauseIntro();
		DecreaseLevelMusicVolume( m_fTacticalPauseMusicDumpenedValue, m_fFadeOutMusicTimeForPause );
		DecreaseUbaldoVolume( m_fTacticalPauseMusicDumpenedValue, m_fFadeOutMusicTimeForPause );
	}
	
	/// <summary>
	/// Reverses DumpMusicForTacticalPause; the intro resumes only while still in the intro phase.
	/// </summary>
	public void ResumeMusicForTacticalUnPause()
	{
		if ( !m_bIntroMusicEnded )
		{
			ResumeIntro();
		}
		ResetLevelMusicVolume( m_fTacticalPauseMusicDumpenedValue, m_fFadeOutMusicTimeForPause );
		ResetUbaldoVolume( m_fTacticalPauseMusicDumpenedValue, m_fFadeOutMusicTimeForPause );
	}
	
	public Color GetColorBackground()
	{
		// Four levels per world: level 9 fails the first two tests and meets > 7 and ≤ 11, so it
		// returns m_cWorld3; 20 and above give m_cWorld6, and -1 gives m_cWorld1.
		if ( m_iCurrentLevel <= 3 )
		{
			return m_cWorld1;	
		}
		else if ( m_iCurrentLevel > 3 && m_iCurrentLevel <= 7 )
		{
			return m_cWorld2;
		}
		else if ( m_iCurrentLevel > 7 && m_iCurrentLevel <= 11 )
		{
			return m_cWorld3;
		}
		else if ( m_iCurrentLevel > 11 && m_iCurrentLevel <= 15 )
		{
			return m_cWorld4;
		}
		else if ( m_iCurrentLevel > 15 && m_iCurrentLevel <= 19 )
		{
			return m_cWorld5;
		}
		
		return m_cWorld6;
	}
	
	/// <summary>
	/// Plays the transition sound once on source 1 and has m_oAudioTimer stop it after the sound's
	/// length; meanwhile level music dips from 1 to 0.2 in 0.5 s, then StartLastWaveMusic switches
	/// clips.
	/// </summary>
	public void FinalWaveStarted()
	{
		m_aoAudioSource[1].Stop();
		m_aoAudioSource[1].time = 0f;
		SoundManager.Instance.PlaySoundOneShot( m_aoAudioSource[1], m_oFinalWaveStartSound );
		float fTime = m_oFinalWaveStartSound.length;
		m_oAudioTimer.Start( fTime, new Action ( StopTransitionMusic ) );
		iTween.ValueTo( gameObject, iTween.Hash( "from", 1f, "to", 0.2f, "time", 0.5f, "onupdate", "UpdateMusicVolume", "onupdatetarget", gameObject, "oncomplete", "StartLastWaveMusic", "oncompletetarget", gameObject ) );
	}

	private void UpdateMusicVolume( float fVolume )
	{
		m_aoAudioSource[0].volume = fVolume;
	}
	
	private void UpdateUbaldoVolume( float fVolume )
	{
		m_oUbaldoAudioSource.volume = fVolume;
	}
	
	/// <summary>
	/// Switches source 0 to circle 0's final-wave clip and raises its volume from 0.2 back to 1 in
	/// 0.5 s.
	/// </summary>
	private void StartLastWaveMusic()
	{
		m_aoAudioSource[0].Stop();
		SoundManager.Instance.PlaySound( m_aoAudioSource[0], CirclesManager.Instance.GetCircle( 0 ).m_oLevelFinalMusic );
		iTween.ValueTo( gameObject, iTween.Hash( "from", 0.2f, "to", 1f, "time", 0.5f, "onupdate", "UpdateMusicVolume", "onupdatetarget", gameObject ) );
	}
	
	private void StopTransitionMusic()
	{
		m_aoAudioSource[1].Stop();
	}

	/// <summary>
	/// Runs from m_oTimer one second after Start.
	/// </summary>
	private void LoadLevel()
	{
		m_oAdviceManager.DiscardAdvice();

		int iLevel;

		if ( m_iDebugLevelToLoad != -1 && Application.isEditor )
		{
			//Se sono nell'editor caricherà il livello _LevelToLoad ignorando qualsiasi cosa sia nel playerprefs
			iLevel = m_iDebugLevelToLoad;
		}
		else
		{
			//Se non sono nell'editor caricherà il livello prestabilito nel playerprefs
			iLevel = PlayerPrefs.GetInt( LevelsMenu.m_kSelectedLevelName, m_iDebugLevelToLoad );
		}

		SetCurrentLevel(	iLevel );
	}
	
	private void ResetLevelsManager()
	{
		
	}

	/// <summary>
	/// Falls back to the local text assets already in memory; m_oLevelsXML must have been set by
	/// LoadXML.
	/// </summary>
	private void DiscardWebXMLLoading()
	{
		m_bStopCoroutine = true;
		ReadLevelsFromXML( m_oLevelsXML.text );
		if ( m_oNextLevelsXML != null )
		{
			ReadNextLevelFromXML( m_oNextLevelsXML.text );
		}
		m_oAdviceManager.DiscardAdvice();
	}

	private void DiscardNextLevelWebXMLLoading()
	{
		m_bStopCoroutine = true;
		if ( m_oNextLevelsXML != null )
		{
			ReadNextLevelFromXML( m_oNextLevelsXML.text );
		}
	}

	/// <summary>
	/// Discards m_oTimer's pending callback and clears the next-level lists, because
	/// ReadNextLevelFromXML only appends.
	/// </summary>
	private void LoadXML()
	{
		m_oTimer.Discard();	//Potrei anche usare cose come lock, ma per ora abbiamo un demo 2D
		m_aiNextLevelTowersAvailable.Clear();
		m_aiNextPUAvailable.Clear();

		int _iLevel = m_iCurrentLevel;

		//QUESTI TEXT ASSET SONO IN MEMORIA DALL'INIT
		m_oLevelsXML = CirclesManager.Instance.GetLevelXML( _iLevel );
		// Next-level text is fetched unless this is the last entry of m_aoLevelCircles; in the web
		// player it is also fetched for levels below 3.
		if ( _iLevel != CirclesManager.Instance.m_aoLevelCircles.Length - 1 || ( ( Application.isWebPlayer ) && _iLevel < 3 ) )
		{
			m_oNextLevelsXML = CirclesManager.Instance.GetLevelXML( _iLevel + 1 );
		}
		ReadLevelsFromXML ( m_oLevelsXML.text );
		if ( m_oNextLevelsXML != null )
		{
			ReadNextLevelFromXML( m_oNextLevelsXML.text );
		}
	}
	
	/// <summary>
	/// Requests the level text by file name; if a Discard method set m_bStopCoroutine during the
	/// wait, the result is dropped, and on a request error the local asset is parsed instead.
	/// </summary>
	private IEnumerator LoadWebXML( string sFileName )
	{
		WWW wwwXMLRequest = new WWW( "http://www.levels.example/Xml/CD/" + sFileName + ".txt" );
		yield return wwwXMLRequest;
		if ( !m_bStopCoroutine )
		{
			m_oAdviceManager.DiscardAdvice();
			if ( wwwXMLRequest.error == null )
			{
				ReadLevelsFromXML( wwwXMLRequest.text );
				m_oTimer.Discard();
				if ( m_oNextLevelsXML != null )
				{
					ReadNextLevelFromXML( m_oNextLevelsXML.text );
				}
			}
			else
			{
				ReadLevelsFromXML( m_oLevelsXML.text );
				if ( m_oNextLevelsXML != null )
				{
					ReadNextLevelFromXML( m_oNextLevelsXML.text );
				}
				m_oTimer.Discard();
			}
		}
	}

	/// <summary>
	/// Same flow as LoadWebXML, for the next level's data only.
	/// </summary>
	private IEnumerator LoadNextWebXML( string sFileName )
	{
		WWW wwwXMLRequest = new WWW( "http://www.levels.example/Xml/CD/" + sFileName + ".txt" );
		yield return wwwXMLRequest;
		if ( !m_bStopCoroutine )
		{
			if ( wwwXMLRequest.error == null )
			{
				ReadNextLevelFromXML( wwwXMLRequest.text );
			}
			else
			{
				if ( m_oNextLevelsXML != null )
				{
					ReadNextLevelFromXML( m_oNextLevelsXML.text );
				}
			}
		}
	}

	/// <summary>
	/// Expects the shape {"Levels":{"Level":{...}}}, with "TowerAvaiable" holding objects that have
	/// an "-id" string.
	/// </summary>
	private void ReadNextLevelFromXML( string sText )
	{
		Hashtable hashtable = MiniJSON.jsonDecode( sText ) as Hashtable;
		Hashtable LevelsSection = hashtable[ "Levels" ] as Hashtable;
		Hashtable LevelSection = LevelsSection[ "Level" ] as Hashtable;
		
		//Calcoliamo le torri disponibili al prossimo livello
		ArrayList TowerList = LevelSection[ "TowerAvaiable" ] as ArrayList;
		for ( int iTowerIndex = 0; iTowerIndex < TowerList.Count; iTowerIndex++ )
		{
			Hashtable TowerEntry = TowerList[ iTowerIndex ] as Hashtable;
			int iTowerID = int.Parse( TowerEntry[ "-id" ] as string );
			m_aiNextLevelTowersAvailable.Add( iTowerID );
		}

		//Calcoliamo i power up disponibili al prossimo livello
		for ( int i = 0; i < 6; i++ )
		{
			if ( Singleton<PowerUpManager>.Instance.IsPowerUpAvailableFromLevel( i ) == m_iCurrentLevel + 1 
			    && Singleton<PowerUpManager>.Instance.IsPowerUpAvailable( i ) == false )
			{
				m_aiNextPUAvailable.Add( i );
			}
		}
	}
	
	/// <summary>
	/// Attribute values arrive as strings; floats are parsed with InvariantCulture so "1.5" reads
	/// the same on any device locale, and a missing required key makes int.Parse throw on null.
	/// </summary>
	private void ReadLevelsFromXML( string sText )
	{
	    Hashtable hashtable = MiniJSON.jsonDecode( sText ) as Hashtable;
		Hashtable LevelsSection = hashtable[ "Levels" ] as Hashtable;
		Hashtable LevelSection = LevelsSection[ "Level" ] as Hashtable;
		
		if ( m_oLevelsInfo == null )
		{
			m_oLevelsInfo = new LevelInfo();
		}
		if ( m_oLevelsInfo.m_aoWaves == null )
		{
			m_oLevelsInfo.m_aoWaves = new List<Wave>();
			m_oLevelsInfo.m_aiTowersAvaiable = new List<int>();
			m_oLevelsInfo.m_aoCircleInfos = new List<CircleInfo>();
		}
		else
		{
			m_oLevelsInfo.m_aoWaves.Clear();
			m_oLevelsInfo.m_aiTowersAvaiable.Clear();
			m_oLevelsInfo.m_aoCircleInfos.Clear();
		}
		
		m_oLevelsInfo.m_iLevelLives = int.Parse( LevelSection[ "-lives" ] as string );
		m_oLevelsInfo.m_iNumOfCircles = int.Parse( LevelSection[ "-numOfCircles" ] as string );
		m_oLevelsInfo.m_iInitialMoney = int.Parse( LevelSection[ "-initialMoney" ] as string );
		// "-extraSlots" is optional and defaults to 0.
		if ( LevelSection[ "-extraSlots" ] != null )
		{
			m_oLevelsInfo.m_iExtraSlots = int.Parse( LevelSection[ "-extraSlots" ] as string );
		}
		else
		{
			m_oLevelsInfo.m_iExtraSlots = 0;
		}
		m_oLevelsInfo.m_iMoneyForSkip = int.Parse( LevelSection[ "-moneyPerSecondPerSkip" ] as string );
		
		//Prendiamo le informazioni delle wave
		ArrayList WaveList = LevelSection[ "Wave" ] as ArrayList;
		
		for ( int iWaveIndex = 0; iWaveIndex < WaveList.Count; iWaveIndex++ )
		{
			Wave oWave = new Wave();
			oWave.m_aoSpawn = new List<Spawn>();
			hashtable = WaveList[ iWaveIndex ] as Hashtable;
			oWave.m_fTimeBeforeStart = oWave.m_fInitTime = float.Parse(hashtable[ "-timeBeforeStart" ] as string, CultureInfo.InvariantCulture);
			
			//Carichiamo gli spawn
			ArrayList SpawnList = hashtable[ "spawn" ] as ArrayList;
			for ( int i = 0; i < SpawnList.Count; i++ )
			{
				Hashtable hSpawn = SpawnList[ i ] as Hashtable;
				
				Spawn oSpawn = new Spawn();
				oSpawn.m_fTime = float.Parse( hSpawn[ "-time" ] as string, CultureInfo.InvariantCulture );
				oSpawn.m_iPoint = int.Parse( hSpawn[ "-point" ] as string );
				oSpawn.m_iEnemyType = int.Parse( hSpawn[ "-enemyID" ] as string );
				oSpawn.m_sEnemyStage = hSpawn[ "-enemyStage" ] as string;
				
				oWave.m_aoSpawn.Add( oSpawn );
			}
			
			// Adds the previous wave's spawn times, not its m_fTimeBeforeStart: if that wave's
			// spawns have times 2, 3 and 5 and this wave's "-timeBeforeStart" is 10, this wave
			// gets 20 while m_fInitTime stays 10.
			if ( m_oLevelsInfo.m_aoWaves.Count > 0 )
			{
				for ( int i = m_oLevelsInfo.m_aoWaves.Count - 1, j = 0; j < m_oLevelsInfo.m_aoWaves[ i ].m_aoSpawn.Count; j++ )
				{
					oWave.m_fTimeBeforeStart += m_oLevelsInfo.m_aoWaves[ i ].m_aoSpawn[ j ].m_fTime;
				}
			}
			
			m_oLevelsInfo.m_aoWaves.Add( oWave );
		}
		
		//Carichiamo le torri disponibili
		ArrayList TowerList = LevelSection[ "TowerAvaiable" ] as ArrayList;
		for ( int iTowerIndex = 0; iTowerIndex < TowerList.Count; iTowerIndex++ )
		{
			Hashtable TowerEntry = TowerList[ iTowerIndex ] as Hashtable;
			int iTowerID = int.Parse( TowerEntry[ "-id" ] as string );
			m_oLevelsInfo.m_aiTowersAvaiable.Add( iTowerID );
		}
		
		//Carichiamo le informazioni sui cerchi
		ArrayList CircleList = LevelSection[ "Circle" ] as ArrayList;
		
		for ( int iCircleIndex = 0; iCircleIndex < CircleList.Count; iCircleIndex++ )
		{
			Hashtable CircleEntry = CircleList[ iCircleIndex ] as Hashtable;
			
			CircleInfo oInfo = new CircleInfo();
			oInfo.m_aoSlotEnabling = new Dictionary<string, int>();
			ArrayList TowerSlotList = CircleEntry[ "slot" ] as ArrayList;
			for ( int i = 0; i < TowerSlotList.Count; i++ )
			{
				Hashtable SlotEntry = TowerSlotList[ i ] as Hashtable;
				// A slot id repeated within one circle makes Dictionary.Add throw.
				string sSlotID = m_ksSlotObjectName + ( SlotEntry[ "-id" ] as string );
				oInfo.m_aoSlotEnabling.Add( sSlotID, int.Parse( SlotEntry[ "-enabledFromWave" ] as string ) );
			}
			
			m_oLevelsInfo.m_aoCircleInfos.Add( oInfo );
		}

		// Builds the level in this order once parsing is done: circles, tower pool, GameManager,
		// enemy pools, then hides the loading GUI, raises the event and starts the intro.
		CirclesManager.Instance.LoadCirclesForSelectedLevel();
		TowerManager.Instance.CreateTowersPool();
		GameManager.Instance.LevelSelected();
		
		EnemyManager.Instance.InitializeEnemyPools();

		m_oLoadingGUI.SetActive( false );

		if ( OnLevelSelected != null )
			OnLevelSelected();

		StartIntro();
		
	}

	private void StartIntroIOS()
	{
	}
	
	/// <summary>
	/// Marks the level as selected, raises the event, starts the waiting loop and plays the player
	/// base animation.
	/// </summary>
	private void AfterIntroIOS()
	{
		GameManager.Instance.LevelSelected();
		
		if ( OnLevelSelected != null )
			OnLevelSelected();
		
		PlayWaitingLoop();
		PlayerBase.Instance.PlayAnimAndSnore();
	}
	
	private void StartIntro()
	{
		// Level 0 plays a full-screen movie picked by quality and starts the bells and waiting
		// loop after 0.5 s; other levels hide the intro video mesh and start the waiting loop at
		// once.
		if ( Singleton<LevelsManager>.Instance.GetCurrentLevel() == 0 )
		{
			if ( Quality.UseHightQuality() )
			{
				Handheld.PlayFullScreenMovie( "SA_intro_test_1920x1080.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFill );
			}
			else
			{
				Handheld.PlayFullScreenMovie( "SA_intro_test_1280x720.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFill );
			}
			
			m_oAudioIntroTimer.Start( .5f, new Action ( PlayBellsAndWaitingLoop ) );
			
			PlayerBase.Instance.WaitBeforePlayAnimAndSnore();
		}
		else
		{
			m_oIntroVideo.gameObject.SetActive( false );
			PlayWaitingLoop();
			PlayerBase.Instance.PlayAnimAndSnore();
		}
	}
	
	private void PlayBellsAndWaitingLoop()
	{
		// The bells play once over the looping waiting clip.
		PlayWaitingLoop();
		
		SoundManager.Instance.PlaySoundOneShot( m_oIntroBellsAudio );
	}
	
	[SerializeField]
	private string m_sIntroAudio;
	
	[SerializeField]
	private MeshRenderer m_oIntroVideo;
	
	[SerializeField]
	private AudioClip m_oIntroBellsAudio;

	
//Info Level
	public bool IsSlotAvailableForWave( int iCircle, string sSlot, int iWave )
	{
		// A slot is available from its enabling wave onward: with "Slot_2" enabled from wave 3,
		// wave 2 gives false and wave 3 gives true; an unknown circle or slot gives false.
		if ( m_oLevelsInfo != null && m_oLevelsInfo.m_aoCircleInfos != null
		    && iCircle < m_oLevelsInfo.m_aoCircleInfos.Count
		    && m_oLevelsInfo.m_aoCircleInfos[ iCircle ].m_aoSlotEnabling.ContainsKey( sSlot )
		    && m_oLevelsInfo.m_aoCircleInfos[ iCircle ].m_aoSlotEnabling[ sSlot ] <= iWave )
		{
			return true;
		}
		
		return false;
	}
	
	public Wave GetWave( int iWave )
	{
		// Indexes past the last wave return null.
		if ( iWave < m_oLevelsInfo.m_aoWaves.Count )
		{
			return m_oLevelsInfo.m_aoWaves[ iWave ];
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns the live list, so changes by a caller alter the level data; the next-level getters
	/// return array copies instead.
	/// </summary>
	public List<int> GetAvailableTowerList()
	{
		return m_oLevelsInfo.m_aiTowersAvaiable;
	}
	
	public int GetNumAvailableTowers()
	{
		return m_oLevelsInfo.m_aiTowersAvaiable.Count;
	}
	
	public int GetExtraSlotsNumber()
	{
		return m_oLevelsInfo.m_iExtraSlots;
	}
	
	public bool IsTowerAvaiable( int iTower )
	{
		return m_oLevelsInfo.m_aiTowersAvaiable.Contains( iTower );
	}

	public int GetNumOfWavesInLevel()
	{
		return m_oLevelsInfo.m_aoWaves.Count;
	}
	
	public int GetNumOfEnemiesInWave( int iWave )
	{
		if ( iWave < m_oLevelsInfo.m_aoWaves.Count )
		{
			Wave oWave = m_oLevelsInfo.m_aoWaves[ iWave ];
			return oWave.m_aoSpawn.Count;
		}
		
		return 0;
	}
	
	public int GetLevelLives()
	{
		return m_oLevelsInfo.m_iLevelLives;
	}
	
	public int GetLevelNumOfCircles()
	{
		return m_oLevelsInfo.m_iNumOfCircles;
	}

	public int[] GetNextLevelAvailableTowers()
	{
		return m_aiNextLevelTowersAvailable.ToArray();
	}

	public int[] GetNextPUAvailable()
	{
		return m_aiNextPUAvailable.ToArray();
	}
	
	public int GetLevelInitialMoney()
	{
		return m_oLevelsInfo.m_iInitialMoney;
	}
	
	public int GetMoneyPerSecondForSkip()
	{
		return m_oLevelsInfo.m_iMoneyForSkip;
	}
//Dynamic Setters

	public void SetCurrentLevel( int iLevel )
	{

		// For a new level, loads the background and schedules LoadXML 0.33 s later; reselecting
		// the current level skips parsing and only reinitialises circles, GameManager and enemy
		// pools.
		if ( m_iCurrentLevel == -1 || m_iCurrentLevel != iLevel )
		{
			m_iCurrentLevel = iLevel;

			// m_iCurrentLevel must be a valid index into m_asLevelBackgrounds; without a matching
			// prefab, the name is loaded as an additive scene.
			GameObject oBkg = ( GameObject )Resources.Load( "Bkg/" + m_asLevelBackgrounds[ m_iCurrentLevel ] );
			if ( oBkg != null )
				m_oCurrentBackground = Instantiate( oBkg ) as GameObject;
			else
				Application.LoadLevelAdditive( m_asLevelBackgrounds[ m_iCurrentLevel ] );

			//Per forza se no poi inizia a fare casino...
			m_oTimer.Discard();
			m_oTimer.Start( 0.33f, LoadXML );
		}
		else
		{
			CirclesManager.Instance.LoadCirclesForSelectedLevel();
			GameManager.Instance.LevelSelected();
			
			EnemyManager.Instance.InitializeEnemyPools();

			if ( OnLevelSelected != null )
				OnLevelSelected();
		}
	}

	public void ShowLoadingGUI( bool bShow )
	{
		m_oLoadingGUI.SetActive( bShow );
	}
	
	/// <summary>
	/// Restarts the level.
	/// </summary>
	public void RestartLevel()
	{
		//intro
		m_bIntroMusicEnded = false;
		// Restart reuses the parsed data; it only returns to the intro phase, restarts the waiting
		// loop and refills enemy pools.
		PlayWaitingLoop();
			
		EnemyManager.Instance.InitializeEnemyPools();
		
		if ( OnLevelSelected != null )
			OnLevelSelected();
	}
	
	/// <summary>
	/// Goes to next level.
	/// </summary>
	public void GoToNextLevel()
	{
		// Increments the stored selection (4 becomes 5) before reloading the game scene, where
		// LoadLevel reads it back.
		int iLevel = PlayerPrefs.GetInt( LevelsMenu.m_kSelectedLevelName, m_iDebugLevelToLoad );
		PlayerPrefs.SetInt( LevelsMenu.m_kSelectedLevelName, ( iLevel + 1 ) );

		m_oLoadingGUI.SetActive( true );
		m_oLevelLoader.LoadLevel( LevelsMenu.m_kGameLevelName );
	}
	
	public void BackToMenu()
	{
		m_oLoadingGUI.SetActive( true );
		m_oLevelLoader.LoadLevel( LevelsMenu.m_ksMenuLevel );
	}
	
	/// <summary>
	/// Returns a float[] containing infos about the spawn times.
	/// </summary>
	/// <param name='iWave'>
	/// I wave that we need to get the infos.
	/// </param>
	public float[] GetSpawnTimes( int iWave )
	{
		// Unlike GetWave, iWave must be a valid index here.
		float[] aSpawns = new float[ m_oLevelsInfo.m_aoWaves[ iWave ].m_aoSpawn.Count ];
		
		for ( int i = 0; i < aSpawns.Length; i++ )
		{
			aSpawns[ i ] = m_oLevelsInfo.m_aoWaves[ iWave ].m_aoSpawn[ i ].m_fTime;
		}
		
		return aSpawns;
	}

	/// <summary>
	/// Counts every configured slot across circles, whatever wave enables it.
	/// </summary>
	public int GetTotalSlotEnabledOfLevel()
	{
		int iAccumulator = 0;
		for ( int i = 0; i < m_oLevelsInfo.m_aoCircleInfos.Count; i++ )
		{
			iAccumulator += m_oLevelsInfo.m_aoCircleInfos[ i ].m_aoSlotEnabling.Count;
		}

		return iAccumulator;
	}

	public int GetCurrentLevel()
	{
		return m_iCurrentLevel;
	}

	public bool IsCurrentLevelLastOfItsWorld()
	{
		// Every fourth level ends a world, matching the blocks in GetColorBackground.
		if ( m_iCurrentLevel == 3 || m_iCurrentLevel == 7 || m_iCurrentLevel == 11
		    || m_iCurrentLevel == 15 || m_iCurrentLevel == 19 || m_iCurrentLevel == 23 )
			return true;

		return false;
	}

	public string GetLevelDataFileName()
	{
		int _iLevel = m_iCurrentLevel;
		// Returns the name of the current level's text asset.
		return CirclesManager.Instance.GetLevelXML( _iLevel ).name;
	}

	/// <summary>
	/// Collects the distinct enemy types over all waves in first-seen order: spawns of types 2, 5,
	/// 2, 7 give [2, 5, 7].
	/// </summary>
	public List<int> GetEnemySpawnType()
	{
		List<int> lList = new List<int>();

		for ( int i = 0; i < m_oLevelsInfo.m_aoWaves.Count; i++ )
		{
			for ( int j = 0; j < m_oLevelsInfo.m_aoWaves[i].m_aoSpawn.Count; j++ )
			{
				if ( !lList.Contains( m_oLevelsInfo.m_aoWaves[i].m_aoSpawn[j].m_iEnemyType ) )
				{
					lList.Add( m_oLevelsInfo.m_aoWaves[i].m_aoSpawn[j].m_iEnemyType );
				}
			}
		}

		return lList;
	}
}
