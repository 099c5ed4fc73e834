/*
 * Drives an animated menu face with three pokeable eyes. Show plays the entry clip and then starts
 * endless randomized idle loops. EyeDown and EyeUp react to whichever eye the GUI root's ray hit
 * with poke animations and sounds, and Hide plays the exit clip before deactivating the canvas.
 * All scheduling runs through coroutines on this component, so StopAllCoroutines cancels idle
 * loops, pending waits and collider restores together. A TimerUtils component delays the looping
 * poke sound, and m_bHide makes EyeUp do nothing once hiding has begun.
 */
using UnityEngine;
using System.Collections;

public class MonsterFace : MonoBehaviour {

	private const string	m_ksCommonFace_Idles_01	= "CommonFace_MM_idles_01";
	private const string	m_ksCommonFace_Idles_02	= "CommonFace_MM_idles_02";
	private const string	m_ksCommonFace_Idles_03	= "CommonFace_MM_idles_03";
	private const string	m_ksCommonFace_Down	 	= "CommonFace_MM_Down";
	private const string	m_ksCommonFace_Down_Idle	= "CommonFace_MM_Down_idle";
	private const string	m_ksCommonFace_Up		= "CommonFace_MM_Up";
	private const string	m_ksCommonFace_Up_Idle		= "CommonFace_MM_Up_idle";
	private const string	m_ksCommonFace_In		= "CommonFace_MM_In";
	private const string	m_ksCommonFace_Out		= "CommonFace_MM_Out";
	
	private const string	m_ksCommonEye_Idle_01		= "CommonEye_MM_idle_01";
	private const string	m_ksCommonEye_Idle_02		= "CommonEye_MM_idle_02";
	private const string	m_ksCommonEye_Idle_03		= "CommonEye_MM_idle_03";
	private const string	m_ksCommonEye_Idle_04		= "CommonEye_MM_idle_04";
	private const string	m_ksCommonEye_Idle_05		= "CommonEye_MM_idle_05";
	private const string	m_ksCommonEye_Idle_06		= "CommonEye_MM_idle_06";

	/// <summary>
	/// The left and right eyes pick from all six eye idles, while the centre eye uses only the
	/// first four.
	/// </summary>
	private string[]		m_asCommonEye_Idles = {	m_ksCommonEye_Idle_01,
													m_ksCommonEye_Idle_02,
													m_ksCommonEye_Idle_03,
													m_ksCommonEye_Idle_04,
													m_ksCommonEye_Idle_05,
													m_ksCommonEye_Idle_06};

	private string[]		m_asCommonCentralEye_Idles = {	m_ksCommonEye_Idle_01,
															m_ksCommonEye_Idle_02,
															m_ksCommonEye_Idle_03,
															m_ksCommonEye_Idle_04};

	private string[]		m_asCommonFace_Idles = {m_ksCommonFace_Idles_01, m_ksCommonFace_Idles_02, m_ksCommonFace_Idles_03};

	[SerializeField] private sGUIRoot			m_oRoot					= null;
	[SerializeField] private GameObject			m_oMonsterFace_Canvas	= null;
	[SerializeField] private GameObject			m_oMonsterFace			= null;
	[SerializeField] private GameObject			m_oMonsterMouth			= null;
	[SerializeField] private GameObject			m_oEyeRight				= null;
	[SerializeField] private GameObject			m_oEyeLeft				= null;
	[SerializeField] private GameObject			m_oEyeCenter			= null;
	/// <summary>
	/// Bounds for each eye's extra random delay before its idles start; they must satisfy min &lt;
	/// max, or the delay falls back to 0.
	/// </summary>
	[SerializeField] private float				m_fEyeMinDelay			= 0.0f;
	[SerializeField] private float				m_fEyeMaxDelay			= 0.0f;
	[SerializeField] private AudioClip[]		m_sndEyePokeSounds		= null;
	[SerializeField] private AudioClip			m_sndEyePokeLoopSound		= null;
	/// <summary>
	/// Seconds between the one-shot poke sound and the start of the looping poke sound.
	/// </summary>
	[SerializeField] private float				m_kfLoopDelayAfterPoke		= 0.0f;

	[SerializeField] private MainMenu			oMainMenuScritp						= null;

	private bool				m_bHide					= false;
	[SerializeField] private AudioSource		m_oUbaldoAudioSource	= null;

	private RandomUtils		m_oRndUtils			= new RandomUtils();
	private TimerUtils		m_oTmrUtils			= null;

	private void Start() {
		// The random source is sized to the number of poke sounds, and EyeDown uses its result as
		// an index into that array.
		m_oRndUtils.SetRandomArray(m_sndEyePokeSounds.Length);
		m_oTmrUtils = gameObject.AddComponent<TimerUtils>();
		// The canvas starts inactive so that the first Show call passes its already-active check.
		DeactivateMonsterFace();
	}

	public void Show()	{
		if(m_oMonsterFace_Canvas.activeInHierarchy == true)
			return;
		m_bHide	= false;
		m_oMonsterFace_Canvas.SetActive(true);
		// The entry clip switches off the colliders of the face and of each child that has the
		// clip until the clip ends.
		PlayAnimation(m_oMonsterFace, m_ksCommonFace_In, true, true);
		float fAnimLength = GetAnimLength(m_oMonsterFace, m_ksCommonFace_In);
		// Idles start once the entry clip has finished; a missing clip gives length 0, so they
		// start at once.
		StartIdlesAnim(fAnimLength, true);
	}

	public void Hide()	{
		if(m_oMonsterFace_Canvas.activeInHierarchy == false)
			return;
		// Cancels the idle loops and pending waits before the exit clip, so no idle clip replaces
		// it.
		StopAllCoroutines();
		PlayAnimation(m_oMonsterFace, m_ksCommonFace_Out, true, true);
		StartCoroutine(Wait(GetAnimLength(m_oMonsterFace, m_ksCommonFace_Out), DeactivateMonsterFace));
		m_bHide = true;
	}

	public void EyeDown() {
		// Stops the idle chains so that the next idle clip does not replace the poke animations
		// below.
		StopAllCoroutines();

		int iRnd = m_oRndUtils.GetNextRandom();
		Singleton<SoundManager>.Instance.PlaySoundOneShot(m_oUbaldoAudioSource, m_sndEyePokeSounds[iRnd]);
		// The loop sound begins after m_kfLoopDelayAfterPoke unless EyeUp or GoToLevelMenu
		// discards the timer first.
		m_oTmrUtils.Start(m_kfLoopDelayAfterPoke, StartPokeLoopSound);

		// Face and mouth animate on their own, without children and without touching colliders.
		PlayAnimation(m_oMonsterFace, m_ksCommonFace_Down, false, false);
		PlayAnimation(m_oMonsterMouth, m_ksCommonFace_Down, false, false);

		// The poked eye plays Down and the other two play Down_idle; if the ray's object is none
		// of the three eyes, only the face and mouth change.
		if(m_oRoot.m_oButtonHitByRay.Equals(m_oEyeLeft)) {
			PlayAnimation(m_oEyeLeft, m_ksCommonFace_Down, false, true);
			PlayAnimation(m_oEyeRight, m_ksCommonFace_Down_Idle, false, true);
			PlayAnimation(m_oEyeCenter, m_ksCommonFace_Down_Idle, false, true);
		}
		else if(m_oRoot.m_oButtonHitByRay.Equals(m_oEyeRight)) {
			PlayAnimation(m_oEyeRight, m_ksCommonFace_Down, false, true);
			PlayAnimation(m_oEyeLeft, m_ksCommonFace_Down_Idle, false, true);
			PlayAnimation(m_oEyeCenter, m_ksCommonFace_Down_Idle, false, true);
		}
		else if(m_oRoot.m_oButtonHitByRay.Equals(m_oEyeCenter)) {
			PlayAnimation(m_oEyeCenter, m_ksCommonFace_Down, false, true);
			PlayAnimation(m_oEyeLeft, m_ksCommonFace_Down_Idle, false, true);
			PlayAnimation(m_oEyeRight, m_ksCommonFace_Down_Idle, false, true);
		}
	}

	private void StartPokeLoopSound() {
		Singleton<SoundManager>.Instance.PlaySound(m_oUbaldoAudioSource, m_sndEyePokeLoopSound, true);
	}

	public void EyeUp() {
		// Does nothing once Hide has started, so a release during the exit clip does not restart
		// the idles.
		if(!m_bHide) {
			StopAllCoroutines();
			// Cancels a loop sound that has not started yet; the next line stops one that is
			// already playing.
			m_oTmrUtils.Discard();
			Singleton<SoundManager>.Instance.StopSound(m_oUbaldoAudioSource);
			PlayAnimation(m_oMonsterFace, m_ksCommonFace_Up, false, false);
			PlayAnimation(m_oMonsterMouth, m_ksCommonFace_Up, false, false);

			if(m_oRoot.m_oButtonHitByRay.Equals(m_oEyeLeft)) {
				PlayAnimation(m_oEyeLeft, m_ksCommonFace_Up, false, true);
				PlayAnimation(m_oEyeCenter, m_ksCommonFace_Up_Idle, false, true);
				PlayAnimation(m_oEyeRight, m_ksCommonFace_Up_Idle, false, true);
			}
			else if(m_oRoot.m_oButtonHitByRay.Equals(m_oEyeRight)) {
				PlayAnimation(m_oEyeRight, m_ksCommonFace_Up, false, true);
				PlayAnimation(m_oEyeCenter, m_ksCommonFace_Up_Idle, false, true);
				PlayAnimation(m_oEyeLeft, m_ksCommonFace_Up_Idle, false, true);
			}
			else if(m_oRoot.m_oButtonHitByRay.Equals(m_oEyeCenter)) {
				PlayAnimation(m_oEyeCenter, m_ksCommonFace_Up, false, true);
				PlayAnimation(m_oEyeLeft, m_ksCommonFace_Up_Idle, false, true);
				PlayAnimation(m_oEyeRight, m_ksCommonFace_Up_Idle, false, true);
			}
			float fAnimLength = GetAnimLength(m_oMonsterFace, m_ksCommonFace_Up);
			// Idle loops restart after the Up clip, each eye with its own random delay.
			StartIdlesAnim(fAnimLength, true);
		}
	}

	public void GoToLevelMenu() {
		// The timer and the sound are stopped before leaving, so the poke loop does not carry over
		// into the level menu.
		m_oTmrUtils.Discard();
		Singleton<SoundManager>.Instance.StopSound(m_oUbaldoAudioSource);
		oMainMenuScritp.GoToLevelMenu();
	}

	private void DeactivateMonsterFace(){
		m_oMonsterFace_Canvas.SetActive(false);
	}

	/// <summary>
	/// Schedules four independent idle chains: the face starts after fTime, and each eye after
	/// fTime plus its own delay when bEyeAnimRandomDelay is set. Example: fTime 1.0 with delays f0
	/// 0.3, f1 1.2 and f2 0.7 starts the left eye at 1.3 s, the right eye at 2.2 s and the centre
	/// eye at 1.7 s.
	/// </summary>
	private void StartIdlesAnim(float fTime, bool bEyeAnimRandomDelay) {
		StartCoroutine(Wait(fTime, PlayIdles, m_oMonsterFace, m_asCommonFace_Idles));
		float f0 = 0.0f;
		float f1 = 0.0f;
		float f2 = 0.0f;
		if(bEyeAnimRandomDelay) {
			f0 = GetEyeAnimRandomDelay();
			f1 = GetEyeAnimRandomDelay();
			f2 = GetEyeAnimRandomDelay();
		}
		StartCoroutine(Wait(fTime + f0, PlayIdles, m_oEyeLeft, m_asCommonEye_Idles));
		StartCoroutine(Wait(fTime + f2, PlayIdles, m_oEyeCenter, m_asCommonCentralEye_Idles));
		StartCoroutine(Wait(fTime + f1, PlayIdles, m_oEyeRight, m_asCommonEye_Idles));
	}

	private IEnumerator Wait(float fTime, System.Action OnAfterWait) {
		yield return new WaitForSeconds(fTime);
		OnAfterWait();
	}

	private IEnumerator Wait(float fTime, System.Action<GameObject, string[]> OnAfterWait, GameObject objParam, string[] asParam) {
		yield return new WaitForSeconds(fTime);
		OnAfterWait(objParam, asParam);
	}

	private IEnumerator RestoreColliders(float fTime, GameObject obj, bool bChildrenToo) {
		yield return new WaitForSeconds(fTime);
		ColliderUtils.SetCollider(obj, true, bChildrenToo);
	}

	/// <summary>
	/// Plays one random idle and reschedules itself after that clip's length, forming a loop that
	/// only StopAllCoroutines ends. Random.Range with int bounds excludes the upper bound, so every
	/// index is valid.
	/// </summary>
	private void PlayIdles(GameObject obj, string[] asIdles) {
		int iRandom = Random.Range(0, asIdles.Length);
		PlayAnimation(obj, asIdles[iRandom], false, true);
		float fTime = GetAnimLength(obj, asIdles[iRandom]);
		StartCoroutine(Wait(fTime, PlayIdles, obj, asIdles));
	}

	private float GetAnimLength(GameObject obj, string sAnim) {
		// Returns the clip length in seconds; a missing Animation component or clip gives 0 with a
		// warning, which makes any wait that depends on it effectively zero.
		if(obj.GetComponent<Animation>() != null && obj.GetComponent<Animation>().GetClip(sAnim) != null) {
				return obj.GetComponent<Animation>().GetClip(sAnim).length;
		}
		Debug.LogWarning("Anim " + sAnim + " on GameObject " + obj.name + " has no animation component or this clip anim!\nValue returned 0!");
		return 0.0f;
	}

	private float GetEyeAnimRandomDelay() {
		// Requires min strictly below max. For example, 0.5 and 2.0 give a float between them,
		// inclusive, while equal or reversed bounds give 0 with a warning.
		if((m_fEyeMinDelay != m_fEyeMaxDelay) && m_fEyeMinDelay < m_fEyeMaxDelay){
			return Random.Range(m_fEyeMinDelay, m_fEyeMaxDelay);
		}
		Debug.LogWarning("EyeMinDelay is equal or is not less to EyeMaxDelay!\nValue returned 0!");
		return 0.0f;
	}

	/// <summary>
	/// Plays sAnim on obj with PlayMode.StopAll when obj has that clip, then, if bChildrenToo is
	/// set, recurses into every child whether or not obj had the clip. With bDisableCollider, obj's
	/// own collider is switched off with children excluded, and a coroutine turns it back on after
	/// the clip length; each child that has the clip gets the same treatment through the recursion.
	/// </summary>
	private void PlayAnimation(GameObject obj, string sAnim, bool bDisableCollider, bool bChildrenToo) {
		if(obj.GetComponent<Animation>() != null && obj.GetComponent<Animation>().GetClip(sAnim) != null) {
			obj.GetComponent<Animation>().Play(sAnim, PlayMode.StopAll);
			if(bDisableCollider){
				ColliderUtils.SetCollider(obj, false, false);
				float fTime = GetAnimLength(obj, sAnim);
				StartCoroutine(RestoreColliders(fTime, obj, false));
			}
		}
		if(bChildrenToo && obj.transform.childCount != 0) {
			for(int i = 0; i < obj.transform.childCount; i++) {
				PlayAnimation(obj.transform.GetChild(i).gameObject, sAnim, bDisableCollider, true);
			}
		}
	}
}
