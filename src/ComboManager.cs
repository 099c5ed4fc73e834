/*
 * Counts enemy deaths that follow each other within a time window that changes with every kill,
 * and reports each finished chain of two or more kills. Start loads the combo settings from a JSON
 * text resource into a Combo, then creates the timer and the label pool. Game manager match events
 * reset, pause, resume and end this state. Each enemy death starts the timer again, and when it
 * expires FinishCombo fires the events and tallies the chain length. The first combo of a match
 * can also pause the game once to show a tutorial advice.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;

public class ComboManager : Singleton<ComboManager>
{
    private const string m_ksComboXMLName = "ComboData_J.txt";

    /// <summary>
    /// PlayerPrefs key whose value 1 marks the combo advice as already shown, so the advice appears
    /// at most once across sessions.
    /// </summary>
    private const string mk_sComboAdviceShowed = "ComboAdviceShowed";

    public event System.Action OnComboFinished;

    public event System.Action<int> OnComboFinishedOfType;

    /// <summary>
    /// Number of finished combos per chain length, keyed by the length as a string. For example,
    /// two chains of 3 kills give {"3": 2}.
    /// </summary>
    private Dictionary<string, int> m_dicComboCounter = new Dictionary<string, int>();

    private bool m_bFirstComboInMatch = true;

    [SerializeField]
    private int m_iPoolSize;
    [SerializeField]
    private sGUICanvas m_oComboPrefab;
    [SerializeField]
    private AdviceManager m_oAdviceManager;
    [SerializeField]
    private Texture m_oComboTexture;
    
    private TimerUtils m_oTimer;
    /// <summary>
    /// Current combo window in seconds. The first kill sets it to the level's start time, and each
    /// further kill multiplies it by the level's multiplier.
    /// </summary>
    private float m_fActualTime;
    private TextAsset m_oComboXML;
    private Combo m_oCombo;
    private int m_iComboCounter;

    private ComboPool m_oPool;

    void Start()
    {
        LoadXML();

        m_oTimer = gameObject.AddComponent<TimerUtils>();

        m_oPool = new ComboPool(m_oComboPrefab.gameObject, m_iPoolSize, false, m_oComboPrefab.transform.position.z);
        m_oComboPrefab.gameObject.SetActive(false);
    }

    void OnEnable()
    {
        GameManager.Instance.OnMatchStarted += new GameManager.GameEvent(StartMatch);
        GameManager.Instance.OnMatchFinished += new GameManager.GameEvent(FinishMatch);
        GameManager.Instance.OnRestartMatch += new GameManager.GameEvent(FinishMatch);
        GameManager.Instance.OnPause += new GameManager.GameEvent(PauseMatch);
        GameManager.Instance.OnUnpause += new GameManager.GameEvent(UnpauseMatch);
        EnemyManager.Instance.OnEnemyDeadWithObj += new System.Action<GameObject>(EnemyDead);
    }

    protected override void OnDisable()
    {
        if (GameManager.IsAvailable)
        {
            GameManager.Instance.OnMatchStarted -= new GameManager.GameEvent(StartMatch);
            GameManager.Instance.OnMatchFinished -= new GameManager.GameEvent(FinishMatch);
            GameManager.Instance.OnRestartMatch -= new GameManager.GameEvent(FinishMatch);
            GameManager.Instance.OnPause -= new GameManager.GameEvent(PauseMatch);
            GameManager.Instance.OnUnpause -= new GameManager.GameEvent(UnpauseMatch);
        }
        if (EnemyManager.IsAvailable)
        {
            EnemyManager.Instance.OnEnemyDeadWithObj -= new System.Action<GameObject>(EnemyDead);
        }
        base.OnDisable();
    }

    public Dictionary<string, int> GetComboMatch() {
        return m_dicComboCounter;
    }

    public void SetComboMatch(Dictionary<string, int> dicComboCounter) {
        // Stores a copy, so later changes to the caller's dictionary do not alter the tally.
        m_dicComboCounter = new Dictionary<string, int>(dicComboCounter);
    }

    void StartMatch()
    {
        // Relies on m_oCombo, which exists only after Start has loaded the settings, and takes the
        // current level's values for this match.
        m_oCombo.Initialize();
        m_dicComboCounter.Clear();
        m_iComboCounter = 0;
        m_bFirstComboInMatch = true;
        m_oTimer.Discard();
    }

    void PauseMatch() {
        m_oTimer.Pause();
        m_oPool.PauseElements();
    }

    void UnpauseMatch()
    {
        m_oTimer.UnPause();
        m_oPool.UnpauseElements();
    }

    void FinishMatch()
    {
        m_oTimer.FinishTimer();
        HideComboLabel();
    }

    void HideComboLabel()
    {
        m_oPool.HidePool();
    }

    public float[] GetInitTimeAndMult(int iLevel) {
        return m_oCombo.GetInitTimeAndMult(iLevel);
    }

    void EnemyDead(GameObject oEnemy)
    {
        // With a start time of 2 and a multiplier of 0.8, the first kill starts a 2 s timer, the
        // second a 1.6 s one and the third a 1.28 s one. If the timer expires before the next
        // kill, the chain ends.
        m_iComboCounter++;
        if (m_iComboCounter > 1)
        {
            m_fActualTime *= m_oCombo.m_fActualMult;
            m_oPool.SetupNextElement(oEnemy, m_iComboCounter);

            //The first combo shows an advice
            if (m_bFirstComboInMatch)
            {
                if(PlayerPrefs.GetInt(mk_sComboAdviceShowed, 0) == 0) {
                    PlayerPrefs.SetInt(mk_sComboAdviceShowed, 1);
                    PlayerPrefs.Save();
                    // Circle touch input stays discarded while the advice is up and is restored in
                    // AdviceComboClosed.
                    CirclesManager.Instance.DiscardTouch();
                    m_oAdviceManager.ShowAdviceCombo(Language.Get("TUT_COMBO_TITLE", GameManager.sk_sTUTADV_SHEET), Language.Get("TUT_COMBO", GameManager.sk_sTUTADV_SHEET), AdviceComboClosed, m_oComboTexture);

			        MenuManager.Instance.PauseWithoutGUIChange = true;
                    if(CirclesManager.Instance.IsAnyCircleRotating())
                    {
                        GameManager.Instance.UnpauseAfterCirlceRotation(false);
				        GameManager.Instance.Pause();
                    }
                    else
                    {
                        GameManager.Instance.Pause();
                    }
                }
                // Cleared even when the advice was shown in an earlier session, so the PlayerPrefs
                // check runs at most once per match.
                m_bFirstComboInMatch = false;
            }
        }
        else if (m_iComboCounter == 1)
        {
            m_fActualTime = m_oCombo.m_fActualInitTime;
        }
        // The timer starts again on every kill with the current window. On expiry FinishCombo
        // resets the count, so the next kill begins a new chain at 1.
        m_oTimer.Start(m_fActualTime, new System.Action(FinishCombo), true);
    }

    /// <summary>
    /// Waits for the advice's closing animation, then returns to tactical pause if the game was in
    /// one and to normal play otherwise. Touch input is restored immediately, not after the wait.
    /// </summary>
    private void AdviceComboClosed() {
        if(GameManager.Instance.IsInTacticalPause()) {
            StartCoroutine(Wait(m_oAdviceManager.GetAdviceAnimOutLength(), GameManager.Instance.ForceTacticalPause));
        }
        else {
	        StartCoroutine(Wait(m_oAdviceManager.GetAdviceAnimOutLength(), GameManager.Instance.Match));
        }
        CirclesManager.Instance.RestoreTouch();
    }

    IEnumerator Wait(float fTime, System.Action OnAfterWait)
    {
        yield return new WaitForSeconds(fTime);

        OnAfterWait();
    }

    void FinishCombo()
    {
        // A single kill is not a combo, so the count is reset without firing events or adding to
        // the tally.
        if (m_iComboCounter > 1)
        {
            if (OnComboFinished != null)
            {
                OnComboFinished();
            }
            if (OnComboFinishedOfType != null)
            {
                OnComboFinishedOfType(m_iComboCounter);
            }

            if (!m_dicComboCounter.ContainsKey(m_iComboCounter.ToString())) {
                m_dicComboCounter.Add(m_iComboCounter.ToString(), 0);
            }
            m_dicComboCounter[m_iComboCounter.ToString()]++;
        }
        m_iComboCounter = 0;
    }

    private void LoadXML()
    {
        // Resources.Load takes a name without its extension, so the resource is looked up as the
        // file name minus ".txt".
        this.m_oComboXML = (TextAsset)Resources.Load(Path.GetFileNameWithoutExtension(m_ksComboXMLName));
        ReadComboFromXML(this.m_oComboXML.text);
    }

    private void ReadComboFromXML(string sText)
	{
		// The text is decoded as JSON. Numeric values are stored as strings under keys prefixed
		// with '-', and the floats are parsed with the invariant culture so a decimal point reads
		// the same in every locale.
		Hashtable oHashtables = MiniJSON.jsonDecode( sText ) as Hashtable;
		var root = oHashtables["ComboData"] as Hashtable;
		
        var combos = root["Combos"] as Hashtable;
		m_oCombo = new Combo(float.Parse( combos["-defaultInitTime"] as string, CultureInfo.InvariantCulture), float.Parse( combos["-defaultMult"] as string, CultureInfo.InvariantCulture));
		
		// The per-level list is optional. Without it, only the defaults apply.
		var aCombos = root["Combo"] as ArrayList;
		if(aCombos != null){
			for(int i=0;i<aCombos.Count;i++){
				Hashtable oHashCombo = aCombos[i] as Hashtable;
                m_oCombo.AddCombo(int.Parse(oHashCombo["-level"] as string), float.Parse(oHashCombo["-initTime"] as string, CultureInfo.InvariantCulture),
                    float.Parse(oHashCombo["-mult"] as string, CultureInfo.InvariantCulture));
			}
		}
	}
}
