/*
 * Shared sound gate: plays, stops, pauses and resumes AudioSources only while the player's sound
 * setting is on. The setting is read from PlayerPrefs, on by default, either in Start or on the
 * first IsAudioActive call. Writing SoundActive saves the setting and raises OnMusicEnabled or
 * OnMusicDisabled.
 */
using UnityEngine;

public class SoundManager : Singleton<SoundManager>
{
	private const string m_ksSoundOption = "OptionSoundActive";

	public delegate void SoundEvent();
	public event SoundEvent OnMusicEnabled;
	public event SoundEvent OnMusicDisabled;

	[SerializeField]
	private AudioSource m_sndGenericAudioPlayer;

	private bool m_bSoundsActive = true;
	private bool m_Initialized = false;

	private void Start()
	{
		// Fetch our gonfiguration settings.
		m_bSoundsActive = PlayerPrefs.GetInt(m_ksSoundOption, 1) == 1;

		m_Initialized = true; 	
	}
	
	private void Update()
	{
	
	}

	/// <summary>
	/// Reads the setting on first use, so calls arriving before Start still follow the saved value.
	/// </summary>
	private bool IsAudioActive()
	{
		if (!m_Initialized)
		{
			// Fetch our gonfiguration settings.
			m_bSoundsActive = PlayerPrefs.GetInt(m_ksSoundOption, 1) == 1;
			m_Initialized = true;
		}

		return m_bSoundsActive;
	}

	public bool SoundActive
	{
		// The getter returns the field as it is, so before initialization it reports the
		// initializer value true.
		get { return m_bSoundsActive; }
		set { m_bSoundsActive = value;
			// Persist our idea of our settings.
			PlayerPrefs.SetInt(m_ksSoundOption, m_bSoundsActive ? 1 : 0);
			PlayerPrefs.Save();

			if (m_bSoundsActive && OnMusicEnabled != null)
			{
				OnMusicEnabled();
			}
			else if (!m_bSoundsActive && OnMusicDisabled != null)
			{
				OnMusicDisabled();
			}
		}
	}

	public void StopSound(AudioSource kAudioSource)
	{
		// Stopping is skipped too while sound is off, so sources that are already playing are not
		// stopped by this call.
		if (!IsAudioActive()) return;

		kAudioSource.Stop();
	}




	public void PlaySoundOneShot(GameObject oSource, AudioClip kClip)
	{
		if (!IsAudioActive()) return;

		AudioSource kAudioSource = oSource.GetComponent<AudioSource>();

		if(kAudioSource == null)
		{
			Debug.LogWarning("SoundManager - PlaySoundOneShot(). Can't find AudioSource in " + oSource.name + " Play on default one ");
			return;
		}

		kAudioSource.PlayOneShot(kClip);

	}
	
	public void PlaySoundOneShot(AudioSource kAudioSource, AudioClip kClip)
	{
		if (!IsAudioActive()) return;

		kAudioSource.PlayOneShot(kClip);

	}
	
	/// <summary>
	/// Does nothing when no generic AudioSource is assigned.
	/// </summary>
	public void PlaySoundOneShot(AudioClip kClip)
	{
		if (m_sndGenericAudioPlayer == null)
			return;
		
		PlaySoundOneShot(m_sndGenericAudioPlayer, kClip);
	}


	public void PlaySound(AudioSource kAudioSource, AudioClip kClip)
	{
		PlaySound(kAudioSource, kClip, false);
	}

	/// <summary>
	/// Without bForcePlay a source that is already playing keeps its current clip; with it, the
	/// clip is replaced and playback restarts.
	/// </summary>
	public void PlaySound(AudioSource kAudioSource, AudioClip kClip, bool bForcePlay)
	{
		if (!IsAudioActive()) return;

		if(!kAudioSource.isPlaying || bForcePlay)
		{
			kAudioSource.clip = kClip;
			kAudioSource.Play();
		}
	}

	public void PlaySound(GameObject oSource, AudioClip kClip)
	{
		PlaySound(oSource, kClip, false);
	}

	public void PlaySound(GameObject oSource, AudioClip kClip, bool bForcePlay)
	{
		if (!IsAudioActive()) return;

		AudioSource kAudioSource = oSource.GetComponent<AudioSource>();
		
		if(kAudioSource == null)
		{
			Debug.LogError("SoundManager - PlaySound(). Can't find AudioSource in " + oSource.name);
			return;
		}
		
		PlaySound(kAudioSource, kClip, bForcePlay);
	}

	public void PauseSound(AudioSource oSource)
	{
		if (!IsAudioActive()) return;

		if (oSource == null)
		{
			Debug.Log("SoundManager - AudioSource null. Cannot pause");
			return;
		}

		oSource.Pause();
	}

	public void ResumeSound(AudioSource oSource)
	{
		if (!IsAudioActive()) return;

		if (oSource == null)
		{
			Debug.Log("SoundManager - AudioSource null. Cannot resume");
			return;
		}

		oSource.Play();
	}
}
