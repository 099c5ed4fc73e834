/*
 * Drives Everyplay gameplay recording from match events: it starts on match start, stops on
 * finish, pauses and resumes with the game, and stops a paused recording on restart or on return
 * to the level menu. Every action is gated by IsEveryPlayAvailable, which is false whenever
 * m_bAmazon is set. Thumbnails take two steps: ThumbnailReady stores the path Everyplay reports,
 * and ShowThumbnail later loads that file into the button it is given. StartRecording clears the
 * stored path, so an earlier thumbnail is not shown for a new recording.
 */
using UnityEngine;

public class EveryPlayManager : Singleton <EveryPlayManager> 
{

    [SerializeField]
    private bool m_bAmazon;
	
	/// <summary>
	/// Set only by ThumbnailReady and cleared by StartRecording; ShowThumbnail loads only when this
	/// is true and the path is non-empty.
	/// </summary>
	private bool m_ThumbPathAvailable = false;
	private string m_ThumbPath;
	/// <summary>
	/// Holds the button from the latest ShowThumbnail call, and ThumbnailSuccess writes into it, so
	/// a second call before a load finishes changes which button receives the texture.
	/// </summary>
	private sGUIButton m_kReplayButton;
	
	protected static new string m_sName = "Everyplay";
			
	void Start () 
	{
       
		if (IsEveryPlayAvailable) 
		{
			// Low-memory mode is turned on when either the device has a single core or high
			// quality is off.
			if(Everyplay.IsSingleCoreDevice() || !Quality.UseHightQuality())
			{
				Everyplay.SetLowMemoryDevice(true);
			}
			
			Everyplay.SetTargetFPS(20);
		}
		else
		{
			Debug.Log("EveryPlayManager - EveryPlay Not Available");
		}
	}
	
	void OnEnable() 
	{
		// Game and menu events are hooked only while GameManager is available, but the Everyplay
		// callbacks below are hooked regardless.
		if(GameManager.IsAvailable)
		{
			GameManager.Instance.OnRestartMatch						+= ResetRecording;
			MenuManager.Instance.OnBackToLevelMenuFromPause 		+= ResetRecording;
			
			GameManager.Instance.OnMatchStarted						+= StartRecording;
			GameManager.Instance.OnMatchFinished					+= StopRecording;
			
			GameManager.Instance.OnPause							+= PauseRecording;
			GameManager.Instance.OnUnpause							+= ResumeRecording;
		}

        Everyplay.ThumbnailReadyAtFilePath 							+= ThumbnailReady;
        Everyplay.ReadyForRecording 								+= ReadyForRecording;
	}

    /// <summary>
    /// Mirrors OnEnable under the same GameManager check, then lets the base class finish its own
    /// disable.
    /// </summary>
    protected override void OnDisable() 
	{
		if(GameManager.IsAvailable)
		{
			GameManager.Instance.OnRestartMatch						-= ResetRecording;
			MenuManager.Instance.OnBackToLevelMenuFromPause 		-= ResetRecording;
			
			GameManager.Instance.OnMatchStarted						-= StartRecording;
			GameManager.Instance.OnMatchFinished					-= StopRecording;
			
			GameManager.Instance.OnPause							-= PauseRecording;
			GameManager.Instance.OnUnpause							-= ResumeRecording;
		}
		
		Everyplay.ThumbnailReadyAtFilePath 							-= ThumbnailReady;
        Everyplay.ReadyForRecording 								-= ReadyForRecording;
		
		base.OnDisable();
    }
		
	#region Public events / functions
	
	public void ResetRecording()
	{
		if(IsEveryPlayAvailable)
		{
			// If it's recording, and it's paused, stop the recording.
			if(Everyplay.IsPaused())
			{
				Everyplay.StopRecording();
			}
		}
	}
	
	void ReadyForRecording (bool bEnabled) 
	{
		// Reapplies the Start settings once Everyplay reports readiness; bEnabled is not read.
		Start();
    }
	
	public void ShowEveryPlay()
	{
		if(IsEveryPlayAvailable)
		{
			Everyplay.Show();
		}
	}
	
	public void PlayLastVideo()
	{
		if(IsEveryPlayAvailable)
		{
			Everyplay.PlayLastRecording();
		}
	}
	
	public void ShowThumbnail(sGUIButton btn)
	{
		if(IsEveryPlayAvailable)
		{
			m_kReplayButton = btn;
			
			if(m_ThumbPathAvailable && !string.IsNullOrEmpty(m_ThumbPath))
			{
				// Thumbnail
				// Load the Everyplay Thumbnail. This method requires two delegate functions for it's replies:
				// ThumbnailSuccess(Texture2D thumb)
				// ThumbnailError(string error).
			
				Everyplay.LoadThumbnailFromFilePath(m_ThumbPath, ThumbnailSuccess, ThumbnailError);
	        }
	        else
	        {
	        	Debug.LogWarning("EveryPlay Manager - Thumbnail not ready yet.");
	        }
		}		
	}
	
	#endregion
	#region Internal events
	
	private void StartRecording()
	{
		if(IsEveryPlayAvailable)
		{
			Everyplay.StartRecording();
			
			Everyplay.SetMetadata("level", Singleton<LevelsManager>.Instance.GetCurrentLevel());
			
			// Until Everyplay reports a thumbnail for this recording, ShowThumbnail only logs a
			// warning.
			m_ThumbPathAvailable = false;
			m_ThumbPath = string.Empty;
		}
	}
	
	private void StopRecording()
	{
		if(IsEveryPlayAvailable)
		{
			Everyplay.StopRecording();
		}
	}
	
	private void PauseRecording()
	{
		if(IsEveryPlayAvailable)
		{
			Everyplay.PauseRecording();
		}
	}
	
	private void ResumeRecording()
	{
		if(IsEveryPlayAvailable)
		{
			Everyplay.ResumeRecording();
		}
	}
	
	private void ThumbnailReady(string sPath) 
	{
		m_ThumbPathAvailable = true;
		m_ThumbPath = sPath;
    }
	
	private void ThumbnailSuccess(Texture2D texture)
	{
		m_kReplayButton.BaseTexture = texture;
	}
	
	private void ThumbnailError(string error)
	{
		Debug.Log("Thumbnail loading failed: " + error);
	}
	
	#endregion
	
	#region Accessors
	
	public bool IsEveryPlayAvailable
	{
		get
		{
			// The Amazon flag alone is enough to make this false, whatever Everyplay reports.
			return (!m_bAmazon && Everyplay.IsSupported() && Everyplay.IsRecordingSupported());
		}
	}
	
	#endregion
}
