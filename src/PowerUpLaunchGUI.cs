/*
 * Slides a tray of up to six in-game power-up slots between three heights with iTween: fully
 * shown, the hide position m_kfHideYPos lower, and a further 0.13 lower when no more launches are
 * allowed. m_bIsMoving guards every animation; it is set when a move starts and is cleared by the
 * iTween oncomplete callback AnimationCompleted or by Hide. Power-up launch events, tactical pause
 * and unpause, match start, restart and the tower selection menu all drive these moves through the
 * subscriptions made in OnEnable.
 */
using UnityEngine;
using System.Collections;

public class PowerUpLaunchGUI : HorizontalDynamicSlotGUI<PUInGameGUI> {
	public delegate void PowerUpGUIEvent();
	public event PowerUpGUIEvent OnPowerUpShow;

	/// <summary>
	/// Vertical offset in world units from the shown position down to the hide position.
	/// </summary>
	private const float m_kfHideYPos = 0.2150089f;

	/// <summary>
	/// Touches at or below this fraction of the screen height never close the tray.
	/// </summary>
	private const float			mk_fMinTouchHeightForCloseMenu	= 0.16f;

	[SerializeField] private GameObject m_oImageJoint = null;
	[SerializeField] private float  m_fTimeAnimation  = 0.0f;
	
	[SerializeField] private InGameGUI  m_oInGameGUI  = null;

	private Texture 	m_texSlotJoint			= null;
	/// <summary>
	/// Index of the loaded joint texture, which is the available power-up count minus one, or -1
	/// when none is loaded.
	/// </summary>
	private int			m_iLastTexSlotJoint		= -1;

	private Vector3		m_v3ShowPosition;
	private Vector3		m_v3HidePosition;

	/// <summary>
	/// Whether the launcher may be on screen; it becomes false after a hide with bNoMoreLaunch, and
	/// tactical unpause checks it before showing the launcher again.
	/// </summary>
	private bool		m_bIsShownPULauncher	= true;

	private bool		m_bPauseForTutorial		= false;
	private bool		m_bIsShown				= false;
	private bool 		m_bIsMoving				= false;

	private TimerUtils	m_oAnimTimer			= null;

	private Hashtable	m_aAnimatedHideHash		= null;
	private Hashtable	m_aAnimatedShowButtonHash	= null;
	private Hashtable	m_aAnimatedShowAllHash		= null;

	private StartTowerMenu m_oStartTowerMenu	= null;

	private int[]		m_aiCheckAvailability;

	void OnEnable() {
		// Registers for the launch and finish events of power-up types 0 to 5; OnDisable removes
		// the same handlers.
		for(int i = 0; i < 6; ++i) {
			Singleton<PowerUpManager>.Instance.RegisterLaunched(i, new BasePowerUp.PowerUpEvents(PowerUpLaunched));
			Singleton<PowerUpManager>.Instance.RegisterLaunchFinished(i, new BasePowerUp.PowerUpEvents(PowerUpLaunchFinished));
		}
		GameObject.Find("SGUI_Game").GetComponent<TowerNewSelectionGUI>().OnTowerNewSelectionGUIShow += HideIfActive;
		GameManager.Instance.OnMatchStarted 	+= LoadJoint;
		GameManager.Instance.OnRestartMatch		+= ForceUnload;
		GameManager.Instance.OnTacticalPause	+= HideForTacticalPause;
		GameManager.Instance.OnTacticalUnpause	+= ShowForTacticalPause;
		GameManager.Instance.OnUnpause			+= OnUnPause;
		m_bIsMoving = false;
	}

	void OnDisable() {
		if(Singleton<PowerUpManager>.IsAvailable) {
			for(int i = 0; i < 6; ++i) {
				Singleton<PowerUpManager>.Instance.DeregisterLaunched(i, new BasePowerUp.PowerUpEvents(PowerUpLaunched));
				Singleton<PowerUpManager>.Instance.DeregisterLaunchFinished(i, new BasePowerUp.PowerUpEvents(PowerUpLaunchFinished));
			}
		}
		if(GameManager.IsAvailable) {
			GameManager.Instance.OnMatchStarted  	-= LoadJoint;
			GameManager.Instance.OnRestartMatch		-= ForceUnload;
			GameManager.Instance.OnTacticalPause	-= HideForTacticalPause;
			GameManager.Instance.OnTacticalUnpause	-= ShowForTacticalPause;
			GameManager.Instance.OnUnpause			-= OnUnPause;
		}
		m_bIsMoving = false;
	}

	protected override void Start() {
		m_oAnimTimer	= gameObject.AddComponent<TimerUtils>();

		m_oStartTowerMenu = gameObject.GetComponent<StartTowerMenu>();

		m_iSlotPoolNumber = 6;

		// The show position is the world position of the canvas's parent; the hide position is the
		// same point lowered by m_kfHideYPos, and the tray starts there.
		m_v3ShowPosition 	= m_v3HidePosition = m_oSlotGUI_Canvas.transform.parent.transform.position;
	   	m_v3HidePosition.y -= m_kfHideYPos;
	   	ResetPos();

		// The hide hash's position is replaced on each AnimateHide. All three hashes ignore time
		// scale, so moves still run during a pause, and each calls AnimationCompleted on this
		// object when it finishes.
		m_aAnimatedHideHash	= iTween.Hash("position", new Vector3(), "time", m_fTimeAnimation, "ignoretimescale", true, "easeType", iTween.EaseType.easeOutExpo,
											"oncomplete", "AnimationCompleted", "oncompletetarget", gameObject);
		m_aAnimatedShowButtonHash = iTween.Hash("position", m_v3HidePosition, "time", m_fTimeAnimation, "ignoretimescale", true, "easeType", iTween.EaseType.easeOutExpo,
											"oncomplete", "AnimationCompleted", "oncompletetarget", gameObject);
		m_aAnimatedShowAllHash = iTween.Hash("position", m_v3ShowPosition, "time", m_fTimeAnimation, "ignoretimescale", true, "easeType", iTween.EaseType.easeOutExpo,
											"oncomplete", "AnimationCompleted", "oncompletetarget", gameObject);
		base.Start();
	}

	protected void Update(){
		if(!m_bPauseForTutorial && IsActive() && !m_bIsMoving) {
			if(Input.touchCount > 0) {
				// The touch position is normalised to 0..1. Example: a touch at (0.5, 0.5) hides
				// the tray; one at (0.97, 0.8) is ignored because it is right of 0.94 and above
				// 0.7; one at y 0.1 is ignored as too low.
				float fPosY = Input.GetTouch(0).position.y / Screen.height;
				float fPosX = Input.GetTouch(0).position.x / Screen.width;
				if(fPosY > mk_fMinTouchHeightForCloseMenu) {
					if((fPosX < 0.94f) || (fPosY < 0.7f)) {
						AnimateHide(false);
					}
				}
			}
		}
	}

	private void OnUnPause() {
		for(int i = 0; i < m_iSlotPoolNumber; i++) {
			m_aoSlotPool[i].OnUnPause();
		}
	}

	private void ResetPos(){
		m_oSlotGUI_Canvas.transform.parent.transform.position	= m_v3HidePosition;
	}

	private void UnloadJoint() {
		UnloadJoint(false);
	}

	private void UnloadJoint(bool bForce) {
		if(bForce || (m_iLastTexSlotJoint != (Singleton<PowerUpManager>.Instance.GetNumPowerUpAvailable() - 1))) {
			if((bForce || (m_texSlotJoint != null))) {
				m_texSlotJoint = null;
				m_iLastTexSlotJoint = -1;
				Resources.UnloadAsset(m_oImageJoint.GetComponent<Renderer>().material.mainTexture);
			}
		}
	}

	private void ForceUnload() {
		// Restores the starting state on restart: the tray sits at the hide position, is not
		// shown, the launcher is allowed and no move is in progress.
		ResetPos();
		m_bIsShown = false;
		m_bIsShownPULauncher = true;
		m_bIsMoving = false;
	}

	private void LoadJoint() {
		// Reloads only when the available count has changed. Example: 3 available gives index 2,
		// which loads GetStringTexture(2) with the quality suffix and falls back to the name
		// without the suffix. With none available the index is -1 and nothing loads, so the next
		// match start tries again.
		if(m_iLastTexSlotJoint == -1 || m_iLastTexSlotJoint != (Singleton<PowerUpManager>.Instance.GetNumPowerUpAvailable() - 1)) {
			m_iLastTexSlotJoint = Singleton<PowerUpManager>.Instance.GetNumPowerUpAvailable() - 1;
			if(m_iLastTexSlotJoint < 0) {
				return;
			}
			m_texSlotJoint = Resources.Load(m_oStartTowerMenu.GetStringTexture(m_iLastTexSlotJoint) + Quality.GetQualitySuffix()) as Texture;
			if(m_texSlotJoint == null) {
				m_texSlotJoint = Resources.Load(m_oStartTowerMenu.GetStringTexture(m_iLastTexSlotJoint)) as Texture;
			}
		}
	}

	private void HideForTacticalPause() {
		// Drops the launcher fully only if its button is active, it is currently allowed, a
		// power-up is available and a wave has started.
		if(m_oInGameGUI.IsPowerUpLauncherButtonActive() && m_bIsShownPULauncher && (Singleton<PowerUpManager>.Instance.GetNumPowerUpAvailable() > 0) && (Singleton<SpawnManager>.Instance.GetLastWave() >= 0))
		{
			AnimateHide(true);
		}
	}

	private void ShowForTacticalPause() {
		if(m_oInGameGUI.IsPowerUpLauncherButtonActive() && !m_bIsShownPULauncher && (Singleton<PowerUpManager>.Instance.GetNumPowerUpAvailable() > 0) && (Singleton<SpawnManager>.Instance.GetLastWave() >= 0) && !GameManager.Instance.IsInTacticalPause())
		{
			AnimateShow(true);
		}
	}

	public void ShowAndHide() {
		// Toggles the tray, ignoring taps while a circle is rotating, a tutorial pause is on or a
		// move is running.
		if(Singleton<CirclesManager>.Instance.IsAnyCircleRotating() || m_bPauseForTutorial || m_bIsMoving) {
			return;
		}
		if(IsActive()) {
			AnimateHide(false);
		} else {
			Show();
			AnimateShow(false);
		}
	}

	public override void Show() {
		base.Show();
		if(OnPowerUpShow != null) {
			OnPowerUpShow();
		}
	}

	private void HideIfActive() {
		if(IsActive()) {
			AnimateHide(false);
		}
	}

	private void PowerUpLaunched() {
		AnimateHide(true);
	}

	private void PowerUpLaunchFinished() {
		if(Singleton<PowerUpManager>.Instance.GetNumPowerUpAvailable() > 0) {
			Show();
			AnimateShow(true);
		}
	}

	public void AnimateHide(bool bNoMoreLaunch)	{
		// No move starts before the first wave, when GetLastWave is below 0, or while another move
		// is running.
		if((Singleton<SpawnManager>.Instance.GetLastWave() < 0) || m_bIsMoving) {
			return;
		}
		m_bIsMoving = true;
		Vector3 v3HideTimePosition = m_v3HidePosition;
		if(bNoMoreLaunch) {
			m_bIsShownPULauncher = false;
			v3HideTimePosition.y -= 0.13f;
		}
		// Stops any running tween on the parent so the new target takes over.
		iTween.Stop(m_oSlotGUI_Canvas.transform.parent.gameObject);
		m_aAnimatedHideHash["position"] = v3HideTimePosition;
		iTween.MoveTo(m_oSlotGUI_Canvas.transform.parent.gameObject, m_aAnimatedHideHash);
		// Hide runs once the slide duration has passed; AnimateShow discards this timer if it is
		// still pending.
		m_oAnimTimer.Start(m_fTimeAnimation, Hide, true, true);
	}

	private void AnimateShow(bool bJustButton) {
		if(m_bIsMoving) {
			return;
		}
		m_oAnimTimer.Discard();
		m_bIsMoving = true;
		// bJustButton moves the tray to the hide position without marking it shown; otherwise the
		// tray moves to the full show position and m_bIsShown is set.
		if(bJustButton) {
			iTween.MoveTo(m_oSlotGUI_Canvas.transform.parent.gameObject, m_aAnimatedShowButtonHash);
		} else {
			m_bIsShown = true;
			iTween.MoveTo(m_oSlotGUI_Canvas.transform.parent.gameObject, m_aAnimatedShowAllHash);
		}
		m_bIsShownPULauncher = true;
	}

	private void AnimationCompleted() {
		m_bIsMoving = false;
	}

	public bool IsShown() {
		return m_bIsShown;
	}

	public bool IsMoving() {
		return m_bIsMoving;
	}

	public override void Hide() {
		m_bIsShown = false;
		// Also clears m_bIsMoving, so a hide finished by the timer releases the guard even if the
		// tween callback has not run.
		m_bIsMoving = false;
		base.Hide();
	}

	public void PauseForTutorial() {
		if(IsActive()) {
			AnimateHide(false);
		}
		// Hides the tray first, then blocks touch closing and ShowAndHide until UnpauseForTutorial
		// is called.
		m_bPauseForTutorial = true;
	}

	public void UnpauseForTutorial() {
		m_bPauseForTutorial = false;
	}

	protected override void SetupSlotGUI() {
		// Copies the manager's available power-up types into slot order, one slot each, and
		// assigns the joint texture loaded by LoadJoint before the base builds the slots.
		int[] aiPUAvailable = Singleton<PowerUpManager>.Instance.GetPowerUpAvailableList().ToArray();
		m_aiSlotAvailable = new int[aiPUAvailable.Length];
		m_iSlotNumber = 0;
		for(int i = 0; i < aiPUAvailable.Length; i++) {
			m_aiSlotAvailable[m_iSlotNumber++] = aiPUAvailable[i];
		}
		m_oImageJoint.GetComponent<Renderer>().material.mainTexture = m_texSlotJoint;
		base.SetupSlotGUI();
	}
}
