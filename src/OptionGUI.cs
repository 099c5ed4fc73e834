/*
 * Drives the options menu: a toggle fans three buttons (credits, audio, language) out from the
 * options button to stored slots and pulls them back. The audio button flips the global sound flag
 * and the language button cycles languages, and each updates its icon. Start records the slot
 * positions and creates the timer, so it must run before ShowAndHide or the restore flow. Sound is
 * saved and muted when the app goes to background and restored on return. A store-restore flow
 * subscribes to IAPManager events behind a waiting advice and timer, and DeregisterIAPCallback
 * removes those subscriptions on cancel, failure, finish, hide and quit.
 */
using System;
using UnityEngine;

public class OptionGUI : MonoBehaviour
{
	private const string mk_sTexAudioOnName = "Audio_On";
	private const string mk_sTexAudioOffName = "Audio_Off";
	private const string m_ksButtonUp = "GUI_Button_Up";

	[Serializable]
	public class LocalizationUnit
	{
		[SerializeField] private LanguageCode m_eLanguageCode;
		[SerializeField] private Texture m_texLocalizationFlag;

		public LanguageCode Language
		{
			get
			{
				return m_eLanguageCode;
			}
		}
		public Texture Flag
		{
			get
			{
				return m_texLocalizationFlag;
			}
		}
	}

	[SerializeField] private GameObject         m_oCreditsButton;
	[SerializeField] private GameObject         m_oAudioButton;
	[SerializeField] private GameObject         m_oOptionsButton;
	[SerializeField] private GameObject         m_oAchievementsButton;
	[SerializeField] private GameObject         m_oLeaderboardButton;
	[SerializeField] private GameObject         m_oSavedGamesButton;
	[SerializeField] private GameObject         m_oLocalizationButton;
	[SerializeField] private sGUIImage          m_oAudio_Image;
	[SerializeField] private sGUIImage	        m_oLocalization_Image;
	[SerializeField] private Texture            m_texAudioOn;
	[SerializeField] private Texture            m_texAudioOff;
	/// <summary>
	/// Cycle order for LanguageButtonPressed; it must be non-empty, since the modulo by its Length
	/// there divides by zero on an empty array.
	/// </summary>
	[SerializeField] private LocalizationUnit[] m_aoLanguages;
	[SerializeField] private AnimationGUIBehaviour m_oOption_Entry;
	[SerializeField] private AnimationGUIBehaviour m_oOption_Exit;
	[SerializeField] private TowerStore m_oTowerStore;
	[SerializeField] private AdviceManager m_oAdviceManager;

	private TimerUtils m_oTimer;

	/// <summary>
	/// Slot targets for the fanned-out buttons: 0 credits, 1 audio, 2 localization; Start fills
	/// only these three indices.
	/// </summary>
	private Vector3 [] m_av3SlotPos = new Vector3[4];

	private bool m_bIsShown = false;
	/// <summary>
	/// Sound state captured before muting for background, so returning restores the player's own
	/// setting rather than forcing sound on.
	/// </summary>
	private bool m_bAudioWasActive;

	/// <summary>
	/// Index into m_aoLanguages of the flag shown; UpdateLanguageIcon resyncs it from
	/// Language.CurrentLanguage on every Show.
	/// </summary>
	private int m_iCurrentLanguage;

	// Use this for initialization
	void Start () 
	{
		// Guardamos la estructura de movimientos
		m_av3SlotPos[0] = m_oCreditsButton.transform.position;
		m_av3SlotPos[1] = m_oAudioButton.transform.position;
		m_av3SlotPos[2] = m_oLocalizationButton.transform.position;
		// Both animators get the same array, so entry and exit move the buttons between the same
		// positions.
		m_oOption_Entry.SetSlotsPosition(m_av3SlotPos);
		m_oOption_Exit.SetSlotsPosition(m_av3SlotPos);

		// Inicial
		m_oCreditsButton.transform.position = m_oOptionsButton.transform.position;
		m_oAudioButton.transform.position = m_oOptionsButton.transform.position;
		m_oLocalizationButton.transform.position = m_oOptionsButton.transform.position;

		// Buttons start hidden and stacked on the options button until the first ShowAndHide.
		m_oCreditsButton.SetActive(false);
		m_oAudioButton.SetActive(false);
		m_oLocalizationButton.SetActive(false);

		m_iCurrentLanguage = 0;
		
		// Seeds the saved state so a return from background without a prior background call keeps
		// the current setting.
		m_bAudioWasActive = Singleton<SoundManager>.Instance.SoundActive;

		// RestoredStore and every purchase handler use this timer, so they depend on Start having
		// run.
		m_oTimer = gameObject.AddComponent<TimerUtils>();
	}

	public void OnApplicationQuit()
	{
		// Only deregisters while IAPManager reports itself available.
		if(Singleton<IAPManager>.IsAvailable)
			DeregisterIAPCallback();
	}

	public void ApplicationWillGoBackground()
	{
		// Save before muting; two calls in a row would save the already-muted false.
		m_bAudioWasActive = Singleton<SoundManager>.Instance.SoundActive;
		Singleton<SoundManager>.Instance.SoundActive = false;
	}

	public void ApplicationBackFromBackground()
	{
		Singleton<SoundManager>.Instance.SoundActive = m_bAudioWasActive;
	}

	public void ShowAndHide()
	{
		// All three are activated before toggling because Start left them inactive and the exit
		// animation also plays on them.
		m_oCreditsButton.SetActive(true);
		m_oAudioButton.SetActive(true);
		m_oLocalizationButton.SetActive(true);
		if(m_bIsShown)
		{
			Hide();
		}
		else
		{
			Show();
		}

		// Se abre el botón
		m_oOptionsButton.GetComponent<Animation>().Play(m_ksButtonUp);
		
	}

	public bool IsShown()
	{
		return m_bIsShown;
	}

	public void AudioOnOff()
	{
		// Flips the global flag and sets the icon to match the new state, then plays the press
		// animation on the icon's parent button.
		if(Singleton<SoundManager>.Instance.SoundActive)
		{
			Singleton<SoundManager>.Instance.SoundActive = false;
			m_oAudio_Image.BaseTexture = m_texAudioOff;
		}
		else
		{
			Singleton<SoundManager>.Instance.SoundActive = true;
			m_oAudio_Image.BaseTexture = m_texAudioOn;
		}
		m_oAudio_Image.transform.parent.gameObject.GetComponent<Animation>().Play(m_ksButtonUp);
	}

	public void ShowAchievements()
	{
		MessageUtils.ResetGUITouch();
		AchievementManager.ShowAchievement();

		// Se abre el botón
		m_oAchievementsButton.GetComponent<Animation>().Play(m_ksButtonUp);
	}

	public void ShowLeaderboard()
	{
		MessageUtils.ResetGUITouch();
		AchievementManager.ShowLeaderboard();

		// Se abre el botón
		m_oLeaderboardButton.GetComponent<Animation>().Play(m_ksButtonUp);
	}

	public void ShowSavedGames()
	{
		MessageUtils.ResetGUITouch();
		AchievementManager.ShowSavedGames();

		// Se abre el botón
		m_oSavedGamesButton.GetComponent<Animation>().Play(m_ksButtonUp);
	}

	private void RestoredStore()
	{
		// Se restauran compras realizadas.
		MessageUtils.ResetGUITouch();
		// In the editor it stops after resetting touch, without any store request.
		if(Application.isEditor) return;

		// These early exits replace any advice with an error confirm and subscribe to nothing, so
		// nothing needs deregistering afterwards.
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			m_oAdviceManager.DiscardAdvice();
			m_oAdviceManager.ShowAdviceConfirm(Language.Get("ADV_OPS", GameManager.sk_sTUTADV_SHEET),  Language.Get("ADV_NO_INTERNET", GameManager.sk_sTUTADV_SHEET), null);
			return;
		}
		if(!Singleton<IAPManager>.Instance.IsIAPAvailable())
		{
			m_oAdviceManager.DiscardAdvice();
			m_oAdviceManager.ShowAdviceConfirm(Language.Get("ADV_OPS", GameManager.sk_sTUTADV_SHEET),  Language.Get("ADV_STORE_NO_AV", GameManager.sk_sTUTADV_SHEET), null);
			return;
		}

		// Capturamos eventos de éxito y de cancelación de compra de torre
		Singleton<IAPManager>.Instance.OnPurchaseSuccess += PurchaseTowerSuccess;
		Singleton<IAPManager>.Instance.OnPurchaseCancel += PurchaseTowerCancel;
		Singleton<IAPManager>.Instance.OnPurchaseFailed += PurchaseTowerFailed;
		Singleton<IAPManager>.Instance.OnRestoreTransactionFinished += PurchaseRestoreFinished;

		// Handlers are subscribed before RestoreTransaction so no result is missed; the wait
		// advice stays until a handler discards it, or the timer calls DiscardStoreRequest after
		// 50.
		m_oAdviceManager.DiscardAdvice();
		Singleton<IAPManager>.Instance.RestoreTransaction();
		m_oAdviceManager.ShowAdviceWait(Language.Get("ADV_REQUESTING_TITLE", GameManager.sk_sTUTADV_SHEET),  Language.Get("ADV_REQUESTING", GameManager.sk_sTUTADV_SHEET));
		m_oTimer.Start(50, Singleton<StoreManager>.Instance.m_oMainStore.DiscardStoreRequest);
	}

	public void LanguageButtonPressed()
	{
		// Wraps around: with 3 languages, index 2 becomes (2+1)%3 = 0.
		m_iCurrentLanguage = (m_iCurrentLanguage+1)%m_aoLanguages.Length;
		Language.SwitchLanguage(m_aoLanguages[m_iCurrentLanguage].Language);
		Debug.Log("Language = " + Language.CurrentLanguage());

		m_oLocalization_Image.BaseTexture = m_aoLanguages[m_iCurrentLanguage].Flag;

		// Se abre el botón
		m_oLocalization_Image.transform.parent.gameObject.GetComponent<Animation>().Play(m_ksButtonUp);
	}

	/// <summary>
	/// Called once per restored item: its SKU maps to a tower type that is unlocked directly, and
	/// the timer is cancelled so DiscardStoreRequest does not run.
	/// </summary>
	private void PurchaseTowerSuccess(PurchaseEvent oTransaction)
	{
		m_oTimer.Discard();
		
		int iTower = Singleton<IAPManager>.Instance.GetTowerTypeWithSku(oTransaction.PurchasedItem.Id);
		
		m_oTowerStore.UnlockTowerDirectly(iTower);
		
		MessageUtils.ResetGUITouch();
		m_oAdviceManager.DiscardAdvice();
		m_oAdviceManager.ShowAdviceConfirm(Language.Get("ADV_RESTORE_SUCCESS_TITLE", GameManager.sk_sTUTADV_SHEET),  Language.Get("ADV_RESTORE_SUCCESS", GameManager.sk_sTUTADV_SHEET), CloseRestoreAdvice);
	}

	private void PurchaseTowerCancel(PurchasableItem oError)
	{
		m_oTimer.Discard();
		MessageUtils.ResetGUITouch();
		m_oAdviceManager.DiscardAdvice();
		m_oAdviceManager.ShowAdviceConfirm(Language.Get("ADV_OPS", GameManager.sk_sTUTADV_SHEET),  Language.Get("ADV_REQUEST_CANC", GameManager.sk_sTUTADV_SHEET), CloseRestoreAdvice);

		// Nos desregistramos de estos eventos.
		DeregisterIAPCallback();
	}

	private void PurchaseTowerFailed(PurchasableItem oError)
	{
		m_oTimer.Discard();
		MessageUtils.ResetGUITouch();
		m_oAdviceManager.DiscardAdvice();
		m_oAdviceManager.ShowAdviceConfirm(Language.Get("ADV_OPS", GameManager.sk_sTUTADV_SHEET),  Language.Get("ADV_ERROR_PROCESS", GameManager.sk_sTUTADV_SHEET), CloseRestoreAdvice);

		// Nos desregistramos de estos eventos.
		DeregisterIAPCallback();
	}

	/// <summary>
	/// Ends the restore quietly: the wait advice is discarded with no confirm shown.
	/// </summary>
	private void PurchaseRestoreFinished()
	{
		m_oTimer.Discard();
		MessageUtils.ResetGUITouch();
		m_oAdviceManager.DiscardAdvice();
		// Nos desregistramos de estos eventos.
		DeregisterIAPCallback();
	}

	/// <summary>
	/// Confirm callback for the restore advices; closing them needs no further action.
	/// </summary>
	private void CloseRestoreAdvice() { }

	/// <summary>
	/// Removing a handler that was never added leaves a C# event unchanged, so Hide and quit can
	/// call this whether or not a restore is running.
	/// </summary>
	private void DeregisterIAPCallback()
	{
		Singleton<IAPManager>.Instance.OnPurchaseSuccess -= PurchaseTowerSuccess;
		Singleton<IAPManager>.Instance.OnPurchaseCancel -= PurchaseTowerCancel;
		Singleton<IAPManager>.Instance.OnPurchaseFailed -= PurchaseTowerFailed;
		Singleton<IAPManager>.Instance.OnRestoreTransactionFinished -= PurchaseRestoreFinished;
	}

	private void Show()
	{
		// The icon is resynced on each open because sound can change elsewhere, for example by the
		// background handlers.
		if(Singleton<SoundManager>.Instance.SoundActive)
		{
			m_oAudio_Image.BaseTexture = m_texAudioOn;
		}
		else
		{
			m_oAudio_Image.BaseTexture = m_texAudioOff;
		}
		UpdateLanguageIcon();

		m_bIsShown = true;
		m_oOption_Entry.TriggerAnim(m_oCreditsButton, m_av3SlotPos[0]);
		m_oOption_Entry.TriggerAnim(m_oAudioButton, m_av3SlotPos[1]);
		m_oOption_Entry.TriggerAnim(m_oLocalizationButton, m_av3SlotPos[2]);
	}

	/// <summary>
	/// Linear search for the active language; if none matches, the index and flag keep their
	/// previous values.
	/// </summary>
	private void UpdateLanguageIcon()
	{
		LanguageCode eCurrentLanguage = Language.CurrentLanguage();
		for(int i=0;i<m_aoLanguages.Length;++i)
		{
			if(eCurrentLanguage == m_aoLanguages[i].Language)
			{
				m_iCurrentLanguage = i;
				m_oLocalization_Image.BaseTexture = m_aoLanguages[m_iCurrentLanguage].Flag;
				break;
			}
		}
	}

	/// <summary>
	/// Hiding also drops restore subscriptions, so results arriving after the menu closes are not
	/// handled here.
	/// </summary>
	private void Hide()
	{
		m_bIsShown = false;
		m_oOption_Exit.TriggerAnim(m_oCreditsButton, m_av3SlotPos[0]);
		m_oOption_Exit.TriggerAnim(m_oAudioButton, m_av3SlotPos[1]);
		m_oOption_Exit.TriggerAnim(m_oLocalizationButton, m_av3SlotPos[2]);

		DeregisterIAPCallback();
	}
}
