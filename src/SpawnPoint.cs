using UnityEngine;

/// <summary>
/// Punto de spawn
/// </summary>
public class SpawnPoint : MonoBehaviour {

	#region Vars

	#region Conts

	private const int m_kiFrequencySFX = 6;
	private const string m_ksNameSFXToChangeColor = "FX_Enemies_Anticipation_Arrow";

	private const string m_ksEnemiesSFXAnim_E_1 = "EnemiesSFXAnim_E_1";
	private const string m_ksEnemiesSFXAnim_E_2 = "EnemiesSFXAnim_E_2";
	private const string m_ksEnemiesSFXAnim_E_3 = "EnemiesSFXAnim_E_3";
	private const string m_ksEnemiesSFXAnim_NE_1 = "EnemiesSFXAnim_NE_1";
	private const string m_ksEnemiesSFXAnim_NE_2 = "EnemiesSFXAnim_NE_2";
	private const string m_ksEnemiesSFXAnim_NE_3 = "EnemiesSFXAnim_NE_3";
	private const string m_ksEnemiesSFXAnim_NNE_1 = "EnemiesSFXAnim_NNE_1";
	private const string m_ksEnemiesSFXAnim_NNE_2 = "EnemiesSFXAnim_NNE_2";
	private const string m_ksEnemiesSFXAnim_NNE_3 = "EnemiesSFXAnim_NNE_3";
	private const string m_ksEnemiesSFXAnim_SE_1 = "EnemiesSFXAnim_SE_1";
	private const string m_ksEnemiesSFXAnim_SE_2 = "EnemiesSFXAnim_SE_2";
	private const string m_ksEnemiesSFXAnim_SE_3 = "EnemiesSFXAnim_SE_3";
	private const string m_ksEnemiesSFXAnim_SSE_1 = "EnemiesSFXAnim_SSE_1";
	private const string m_ksEnemiesSFXAnim_SSE_2 = "EnemiesSFXAnim_SSE_2";
	private const string m_ksEnemiesSFXAnim_SSE_3 = "EnemiesSFXAnim_SSE_3";
	private const string m_ksEnemiesSFXAnim_W_1 = "EnemiesSFXAnim_W_1";
	private const string m_ksEnemiesSFXAnim_W_2 = "EnemiesSFXAnim_W_2";
	private const string m_ksEnemiesSFXAnim_W_3 = "EnemiesSFXAnim_W_3";
	private const string m_ksEnemiesSFXAnim_NW_1 = "EnemiesSFXAnim_NW_1";
	private const string m_ksEnemiesSFXAnim_NW_2 = "EnemiesSFXAnim_NW_2";
	private const string m_ksEnemiesSFXAnim_NW_3 = "EnemiesSFXAnim_NW_3";
	private const string m_ksEnemiesSFXAnim_NNW_1 = "EnemiesSFXAnim_NNW_1";
	private const string m_ksEnemiesSFXAnim_NNW_2 = "EnemiesSFXAnim_NNW_2";
	private const string m_ksEnemiesSFXAnim_NNW_3 = "EnemiesSFXAnim_NNW_3";
	private const string m_ksEnemiesSFXAnim_SW_1 = "EnemiesSFXAnim_SW_1";
	private const string m_ksEnemiesSFXAnim_SW_2 = "EnemiesSFXAnim_SW_2";
	private const string m_ksEnemiesSFXAnim_SW_3 = "EnemiesSFXAnim_SW_3";
	private const string m_ksEnemiesSFXAnim_SSW_1 = "EnemiesSFXAnim_SSW_1";
	private const string m_ksEnemiesSFXAnim_SSW_2 = "EnemiesSFXAnim_SSW_2";
	private const string m_ksEnemiesSFXAnim_SSW_3 = "EnemiesSFXAnim_SSW_3";
	#endregion

	public GameObject[] m_aoPath;				// Array con todas las srtucturas de paths
	
	[SerializeField]
	private int m_iID;							// id del spawn. Este ID se utiliza para saber qué enemigos spawnear en él
	
	[SerializeField]
	private SFXEnum m_eSFX;						// Si tiene algún efecto sobre él
		
	[SerializeField]
	private GameObject m_oAnticipationArrow;	// Flecha de anticipacion
	
	private AnticipationArrowPulse m_oAnticipationArrowPulse;		// Flecha de anticipacion, pulso
	
	private string[] m_asEnemiesSFXAnim = new string[3];			// Los 3 movimientos que puede tener el sfx
	private bool m_bAnimationUsed;								// TRUE si está haciendo la animación
	private int m_iActualIndex;									// Indice que apunta a la animación actual
	private float m_fBetweenSFX;								// Tiempo entre los sfx consecutivos que se generan
	
	private TimerUtils m_oArrowTimer;							// Temporizador para el aviso de animación
	private TimerUtils m_oTimerBetweenFX;						// Timer a usar para tener el tiempo entre sfx consecutivos

	private bool m_bActiveFX;								// TRUE si el FX está activo
	private GameObject m_oSFX;							// SFX activado en este momento
	
	#endregion
	
	#region Unity
	
	/// <summary>
	/// Se inicializa el efecto
	/// </summary>
	private void Start() {

		// Must run before any PlayEffect, PauseSFX or UnpauseSFX call, since they look up clips by
		// the names stored here.
		InitializeEffect();
		
		// Warning time split into m_kiFrequencySFX slots, so about six effects play during one
		// warning; for example, a 6 s warning gives 1 s between effects.
		m_fBetweenSFX = SpawnManager.Instance.fTimeWarningAnimation / m_kiFrequencySFX;

		// Inicialización del temporizador de aviso
		m_oArrowTimer = gameObject.AddComponent<TimerUtils>();
		// Both timers live on this GameObject. One covers the whole warning and the other the gap
		// between effects.
		m_oTimerBetweenFX = gameObject.AddComponent<TimerUtils>();

		// Registro del spawn
		SpawnManager.Instance.RegisterSpawnPoint(this, m_iID);
		
		// The arrow is optional. The pulse is cached only when the arrow is set, and the arrow is
		// expected to carry AnticipationArrowPulse.
		if(m_oAnticipationArrow) {
			m_oAnticipationArrowPulse = m_oAnticipationArrow.GetComponent<AnticipationArrowPulse>();
		}
	}

	/// <summary>
	/// StartSpawnAnimation
	/// 
	/// Hace temblar y sonar el spawn
	/// </summary>
	public void StartSpawnAnimation(float fTimeWarningAnim, bool bResetTimer, bool bWaveWithLeader, bool bMissStep) {

		// Si querymos reiniciar el aviso. Inicializamos el timer
		if(bResetTimer) {
			StopImmediatly();
		}
		
		// Si no está haciendo ya la animacion
		if(!m_bAnimationUsed) {
			// When the warning ends, the arrow timer calls StopAnimation(), which stops the
			// effects and hides the arrow.
			m_oArrowTimer.Start(fTimeWarningAnim, StopAnimation, true);

			// This must be set before PlayEffect runs, because PlayEffect only schedules the next
			// effect while m_bAnimationUsed is true.
			m_bAnimationUsed = true;

			// Acaba de comenzar la oleada. Si es una wave del lider, que suene el grito de guerra
			SpawnManager.Instance.PlayWaveSound(bWaveWithLeader);
			
			// Random.Range with ints excludes the upper bound, so the starting clip is 0 to 2;
			// PlayEffect then cycles from there.
			if(m_eSFX != SFXEnum.EMPTY) {
				// Todos los SFX arrancan al mismo tiempo
				m_iActualIndex = Random.Range(0, m_asEnemiesSFXAnim.Length);

				// Activamos los pfx
				m_bActiveFX = true;
				// Starts a chain: each PlayEffect reschedules itself on m_oTimerBetweenFX until
				// StopAnimation discards that timer.
				PlayEffect(bMissStep);
			}

			// Activamos la flecha
			if(m_oAnticipationArrow) {
				m_oAnticipationArrow.SetActive(true);
				m_oAnticipationArrowPulse.Show(bMissStep);
			}
		}
	}
	
	/// <summary>
	/// Inicializamos el efecto arrow para los tres posibles movimientos
	/// </summary>
	private void InitializeEffect() {

		// There is no default case, so EMPTY or an unlisted value leaves all three names null.
		switch(m_eSFX) {
		case SFXEnum.ENEMIES_ANTICIPATION_NW: {
			m_asEnemiesSFXAnim[0] = m_ksEnemiesSFXAnim_NW_1;
			m_asEnemiesSFXAnim[1] = m_ksEnemiesSFXAnim_NW_2;
			m_asEnemiesSFXAnim[2] = m_ksEnemiesSFXAnim_NW_3;
		}
			break;
			
		case SFXEnum.ENEMIES_ANTICIPATION_NNW: {
			m_asEnemiesSFXAnim[0] = m_ksEnemiesSFXAnim_NNW_1;
			m_asEnemiesSFXAnim[1] = m_ksEnemiesSFXAnim_NNW_2;
			m_asEnemiesSFXAnim[2] = m_ksEnemiesSFXAnim_NNW_3;
		}
			break;

		case SFXEnum.ENEMIES_ANTICIPATION_NE: {
			m_asEnemiesSFXAnim[0] = m_ksEnemiesSFXAnim_NE_1;
			m_asEnemiesSFXAnim[1] = m_ksEnemiesSFXAnim_NE_2;
			m_asEnemiesSFXAnim[2] = m_ksEnemiesSFXAnim_NE_3;
		}
			break;

		case SFXEnum.ENEMIES_ANTICIPATION_NNE: {
			m_asEnemiesSFXAnim[0] = m_ksEnemiesSFXAnim_NNE_1;
			m_asEnemiesSFXAnim[1] = m_ksEnemiesSFXAnim_NNE_2;
			m_asEnemiesSFXAnim[2] = m_ksEnemiesSFXAnim_NNE_3;
		}
			break;

		case SFXEnum.ENEMIES_ANTICIPATION_SW: {
			m_asEnemiesSFXAnim[0] = m_ksEnemiesSFXAnim_SW_1;
			m_asEnemiesSFXAnim[1] = m_ksEnemiesSFXAnim_SW_2;
			m_asEnemiesSFXAnim[2] = m_ksEnemiesSFXAnim_SW_3;
		}
			break;
			
		case SFXEnum.ENEMIES_ANTICIPATION_SSW: {
			m_asEnemiesSFXAnim[0] = m_ksEnemiesSFXAnim_SSW_1;
			m_asEnemiesSFXAnim[1] = m_ksEnemiesSFXAnim_SSW_2;
			m_asEnemiesSFXAnim[2] = m_ksEnemiesSFXAnim_SSW_3;
		}
			break;

		case SFXEnum.ENEMIES_ANTICIPATION_SE: {
			m_asEnemiesSFXAnim[0] = m_ksEnemiesSFXAnim_SE_1;
			m_asEnemiesSFXAnim[1] = m_ksEnemiesSFXAnim_SE_2;
			m_asEnemiesSFXAnim[2] = m_ksEnemiesSFXAnim_SE_3;
		}
			break;

		case SFXEnum.ENEMIES_ANTICIPATION_SSE: {
			m_asEnemiesSFXAnim[0] = m_ksEnemiesSFXAnim_SSE_1;
			m_asEnemiesSFXAnim[1] = m_ksEnemiesSFXAnim_SSE_2;
			m_asEnemiesSFXAnim[2] = m_ksEnemiesSFXAnim_SSE_3;
		}
			break;

		case SFXEnum.ENEMIES_ANTICIPATION_E: {
			m_asEnemiesSFXAnim[0] = m_ksEnemiesSFXAnim_E_1;
			m_asEnemiesSFXAnim[1] = m_ksEnemiesSFXAnim_E_2;
			m_asEnemiesSFXAnim[2] = m_ksEnemiesSFXAnim_E_3;
		}
			break;

		case SFXEnum.ENEMIES_ANTICIPATION_W: {
			m_asEnemiesSFXAnim[0] = m_ksEnemiesSFXAnim_W_1;
			m_asEnemiesSFXAnim[1] = m_ksEnemiesSFXAnim_W_2;
			m_asEnemiesSFXAnim[2] = m_ksEnemiesSFXAnim_W_3;
		}
			break;

		}

	}

	/// <summary>
	/// The timer callback takes no arguments, so these wrappers carry the miss-step flag into each
	/// rescheduled effect.
	/// </summary>
	private void PlayEffectFalseMisStep() {

		PlayEffect(false);
	}

	private void PlayEffectTrueMisStep() {

		PlayEffect(true);
	}

	private void PlayEffect(bool bMissStep) {

		int iSFX = Singleton<SFXManager>.Instance.Play(m_eSFX, false);
		m_oSFX = Singleton<SFXManager>.Instance.GetSFX(m_eSFX, iSFX);
		
		// Cambiamos el color
		Color oColorFX = Color.black;
		if(bMissStep) {
			oColorFX = new Color(117f/255f, 2f/255f, 167f, 0.49411765f);
		} else {
			oColorFX = new Color(1f, 248f/255f, 0f/255f, 0.49411765f);
		}
		for(int i=0; i<m_oSFX.transform.childCount; i++) {
			GameObject oChild = m_oSFX.transform.GetChild(i).gameObject;
			
			// Only children whose name matches exactly are recoloured; other particle systems keep
			// their colour.
			if(oChild.name.Equals(m_ksNameSFXToChangeColor)) {
				
				ParticleSystem oParticleSystem = oChild.GetComponent<ParticleSystem>();
				oParticleSystem.startColor = oColorFX;
			}
			
		}
		
		// The clip name must exist on the effect's Animation component.
		m_oSFX.GetComponent<Animation>().clip = m_oSFX.GetComponent<Animation>().GetClip(m_asEnemiesSFXAnim[m_iActualIndex]);

		// Preparamos el siguiente indice
		m_iActualIndex++;
		// The index wraps 0, 1, 2, 0, so consecutive effects use different movements.
		if(m_iActualIndex == m_asEnemiesSFXAnim.Length) {
			m_iActualIndex = 0;
		}

		// Reseteo del timer
		if(m_bAnimationUsed) {
			// The same flag is passed on, so the colour stays the same for the whole warning.
			if(bMissStep) {
				m_oTimerBetweenFX.Start(m_fBetweenSFX, PlayEffectTrueMisStep, true);
			} else {
				m_oTimerBetweenFX.Start(m_fBetweenSFX, PlayEffectFalseMisStep, true);
			}
			
		}

	}

	public bool IsAnimationUsed() {

		return m_bAnimationUsed;
	}
	
	/// <summary>
	/// Pausamos la animación actual
	/// </summary>
	public void PauseAnimation() {

		m_oArrowTimer.Pause();
	}
	
	/// <summary>
	/// Continuamos la animación actual
	/// </summary>
	public void RestoreAnimation() {

		m_oArrowTimer.UnPause();
	}

	/// <summary>
	/// Para la secuencia de Start
	/// </summary>
	private void StopAnimation() {

		StopAnimation(true);
	}
	/// <summary>
	/// StopImmediatly passes false because it has already stopped the effects with bNow set to
	/// true.
	/// </summary>
	private void StopAnimation(bool bStopSFX) {
		
		// Si el timer está activo, lo desactivamos
		if(m_oArrowTimer.IsRunning) {
			m_oArrowTimer.Discard();
		}

		// Si el timer está activo, lo desactivamos
		if(m_oTimerBetweenFX.IsRunning) {
			m_oTimerBetweenFX.Discard();
		}

		m_bAnimationUsed = false;
		m_bActiveFX = false;

		// Paramos los sfx
		if(bStopSFX) {
			StopAllSFX(false);
		}
		
		// Desactivamos la flecha
		if(m_oAnticipationArrow) {
			m_oAnticipationArrow.SetActive(false);
		}
	}

	/// <summary>
	/// Para todos los sfx
	/// </summary>
	private void StopAllSFX(bool bNow) {

		if(m_eSFX == SFXEnum.EMPTY) {
			return;
		}

		// Obtenemos el control de sfx
		Singleton<SFXManager>.Instance.UnpauseAll(m_eSFX, bNow);
		Singleton<SFXManager>.Instance.StopAll(m_eSFX, bNow);
	}
	
	/// <summary>
	/// Paramos la cuenta atrás actual si la hubiera
	/// </summary>
	public void StopImmediatly() {

		// Effects are stopped at once first; StopAnimation(false) then clears the timers and flags
		// without a second, non-immediate stop.
		StopAllSFX(true);
		StopAnimation(false);

		// Desactivamos la flecha
		if(m_oAnticipationArrow) {
			m_oAnticipationArrow.SetActive(false);
		}

	}

	/// <summary>
	/// Pausamos todos los SFX
	/// </summary>
	public void PauseSFX(bool bNow) {

		// Si el FX está activo...
		if(m_bActiveFX) {
			
			if(m_eSFX == SFXEnum.EMPTY) {
				return;
			}
			
			// Obtenemos el control de sfx
			Singleton<SFXManager>.Instance.PauseAll(m_eSFX, bNow);
			
			// Obtenemos todos los sfx pausados para cada dificulta
			GameObject[] aoSFX = Singleton<SFXManager>.Instance.GetAllSFX(m_eSFX);

			for(int i=0; i<aoSFX.Length; i++) {
				// Freezes all three direction clips on every instance returned for m_eSFX,
				// whichever clip is playing.
				aoSFX[i].GetComponent<Animation>()[m_asEnemiesSFXAnim[0]].speed = 0;
				aoSFX[i].GetComponent<Animation>()[m_asEnemiesSFXAnim[1]].speed = 0;
				aoSFX[i].GetComponent<Animation>()[m_asEnemiesSFXAnim[2]].speed = 0;
			}

			// Desactivamos la flecha
			if(m_oAnticipationArrow) {
				// The arrow is hidden while paused and shown again in UnpauseSFX, which calls
				// Show() without the miss-step flag.
				m_oAnticipationArrow.SetActive(false);
			}

		}
		
	}
	
	/// <summary>
	/// Continuamos con los SFX pausados para cada nivel de dificultad
	/// </summary>
	public void UnpauseSFX(bool bNow) {
		
		// Si el FX está activo...
		if(m_bActiveFX) {
			
			if(m_eSFX == SFXEnum.EMPTY) {
				return;
			}
			
			// Obtenemos el control de sfx
			Singleton<SFXManager>.Instance.UnpauseAll(m_eSFX, bNow);
			
			// Obtenemos todos los sfx pausados para cada dificulta
			GameObject[] aoSFX = Singleton<SFXManager>.Instance.GetAllSFX(m_eSFX);

			for(int i=0; i<aoSFX.Length; i++) {
				aoSFX[i].GetComponent<Animation>()[m_asEnemiesSFXAnim[0]].speed = 1;
				aoSFX[i].GetComponent<Animation>()[m_asEnemiesSFXAnim[1]].speed = 1;
				aoSFX[i].GetComponent<Animation>()[m_asEnemiesSFXAnim[2]].speed = 1;
			}

			// Activamos la flecha
			if(m_oAnticipationArrow) {
				m_oAnticipationArrow.SetActive(true);
				m_oAnticipationArrowPulse.Show();
			}

		}
		
	}
	
	/// <summary>
	/// Pausamos la secuencia de spawn en este spawn
	/// </summary>
	public void StopForPause() {
		
		// Only acts while an effect is active. A spawn with SFXEnum.EMPTY never sets m_bActiveFX,
		// so its arrow timer keeps running here.
		if(m_bActiveFX) {
			
			PauseSFX(true);
			
			m_oArrowTimer.Pause();
			m_oTimerBetweenFX.Pause();
			// Stays false until ResumeAfterPause. While it is false, StartSpawnAnimation would
			// start a new warning and PlayEffect would not reschedule.
			m_bAnimationUsed = false;
		}
	}
	
	/// <summary>
	/// Continuamos en la secuencia de spawn en este spawn
	/// </summary>
	public void ResumeAfterPause() {
		
		if(m_bActiveFX) {
			
			UnpauseSFX(true);
			
			// Restored before the timers resume, so the next PlayEffect reschedules itself.
			m_bAnimationUsed = true;
			m_oTimerBetweenFX.UnPause();
			m_oArrowTimer.UnPause();
		}
	}

	#endregion
	
	#region Get/Sets

	/// <summary>
	/// Devuelve el path
	/// </summary>
	public GameObject[] GetPath() {
		
		return m_aoPath;
	}

	#endregion
}
