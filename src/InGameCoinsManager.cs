/*
 * Keeps a fixed pool of coin objects, spawns one at a given transform by chance, and lets the
 * player collect coins in play by touch or mouse click. Start instantiates the pool from a
 * Resources prefab as children of this object. Match events switch input checks on and off, pause
 * and resume the pooled coins, and discard them when a match ends. Each frame while active and not
 * paused, touch points or a new left click become rays that hit only the coin layer. A separate
 * list, filled through AddActiveCoin and RemoveActiveCoin, is searched by distance in
 * GetActiveCoinsInRay.
 */
using UnityEngine;
using System.Collections.Generic;
public class InGameCoinsManager : Singleton<InGameCoinsManager> {
	protected static string m_sName = "InGameCoinsManager";
    /// <summary>
    /// Layer mask with only bit 12 set, so the raycasts hit only colliders on layer 12.
    /// </summary>
    private const int m_ciInGameCoinsLayer = 1 << 12;

	public event System.Action OnCoinTouched;
	
	[SerializeField]
    private int m_iInGameCoinsPoolSize = 10;
    [SerializeField]
    private int m_iInGameCoinsValue = 5;
    [SerializeField]
    private float m_fSpawnChance = 0.2f;

    private float m_fCircleScale;

    [SerializeField]
    private AudioClip m_sndCoinSpawn;
    [SerializeField]
    private AudioClip m_sndCoinTouch;

	private List<InGameCoin> m_aoInGameCoins = new List<InGameCoin>();
    /// <summary>
    /// Index where the free-coin search resumes. It stays on the coin it returns, so the next
    /// search starts by checking that same coin again.
    /// </summary>
    private int m_iCurrentFreeCoin = 0;
    private List<InGameCoin> m_aoActiveInGameCoins = new List<InGameCoin>();

    private bool m_bActive = false;
    private bool m_bPaused = false;
	
	// Use this for initialization
	void Start () {
        SetupInGameCoins();
	}

	void OnEnable()
	{
		GameManager.Instance.OnMatchFinished += new GameManager.GameEvent( MatchFinished );
        GameManager.Instance.OnMatchStarted += new GameManager.GameEvent( MatchStarted );
        GameManager.Instance.OnRestartMatch += new GameManager.GameEvent( MatchFinished );
        GameManager.Instance.OnPause += new GameManager.GameEvent( Pause );
        GameManager.Instance.OnUnpause += new GameManager.GameEvent( UnPause );
    }
	
	protected override void OnDisable()
	{
		if (GameManager.IsAvailable){
            GameManager.Instance.OnMatchFinished -= new GameManager.GameEvent( MatchFinished );
            GameManager.Instance.OnMatchStarted -= new GameManager.GameEvent( MatchStarted );
            GameManager.Instance.OnRestartMatch -= new GameManager.GameEvent( MatchFinished );
            GameManager.Instance.OnPause -= new GameManager.GameEvent( Pause );
            GameManager.Instance.OnUnpause -= new GameManager.GameEvent( UnPause );
        }
		base.OnDisable ();
	}

    // Update is called once per frame
    void Update()
    {
        if (m_bActive && !m_bPaused) {
            CheckCoinsTouch();
        }
    }

    private void CheckCoinsTouch()
	{	
		// Touches take priority: the mouse is read only when no finger is down, and GetKeyDown is
		// true only on the frame the button goes down.
		if (Input.touchCount > 0){
            for(int i=0; i<Input.touchCount; i++) {
                InputPos(Input.touches[i].position);
			}
		}
		else if (Input.GetKeyDown("mouse 0")) {
            InputPos(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
		}
	}

    private void InputPos(Vector2 v2InputPos) {
        Vector2 v2Position = v2InputPos;
        // Projecting the screen point at the near and far clip planes gives the ray's origin and
        // its direction through the scene.
        Vector3 v3NearPosition = Camera.main.ScreenToWorldPoint(new Vector3(v2Position.x, v2Position.y, Camera.main.nearClipPlane));
        Vector3 v3FarPosition = Camera.main.ScreenToWorldPoint(new Vector3(v2Position.x, v2Position.y, Camera.main.farClipPlane));
        Vector3 v3Direction = (v3FarPosition-v3NearPosition);
        // The ray length is capped at 100 world units whatever the far plane distance.
        RaycastHit[] aTouchedHit = Physics.RaycastAll(v3NearPosition, v3Direction, 100.0f, m_ciInGameCoinsLayer);

        foreach (RaycastHit oTouchHit in aTouchedHit) {
            InGameCoin oCoin = (InGameCoin)oTouchHit.collider.GetComponent("InGameCoin");
            // Every active coin along the ray is collected, so one tap can take several
            // overlapping coins. Inactive coins are the pooled ones that GetNextFreeCoin treats as
            // free.
            if(oCoin != null && oCoin.gameObject.activeInHierarchy) {
                oCoin.Touched();
                if(OnCoinTouched != null) {
                    OnCoinTouched();
                }
                Singleton<SoundManager>.Instance.PlaySoundOneShot(m_sndCoinTouch);

                // When the coin sits under an object with a SlotsManager, that manager's
                // InvalidateTouchForCoins is called after the collection.
                if (oCoin.transform.parent != null)
                {
                    GameObject oParent = oCoin.transform.parent.gameObject;
                    SlotsManager oSlot = oParent.GetComponent<SlotsManager>();
                    if(oSlot != null) {
                        oSlot.InvalidateTouchForCoins();
                    }
                }
            }
        }
    }

    public void Pause()
    {
        m_bPaused = true;
        for (int iInGameCoint = 0; iInGameCoint < m_iInGameCoinsPoolSize; ++iInGameCoint) {
            m_aoInGameCoins[iInGameCoint].Pause();
        }
    }
    public void UnPause()
    {
        m_bPaused = false;
        for (int iInGameCoint = 0; iInGameCoint < m_iInGameCoinsPoolSize; ++iInGameCoint) {
            m_aoInGameCoins[iInGameCoint].UnPause();
        }
    }

    public void MatchStarted()
    {
        m_bActive = true;
        m_bPaused = false;
    }

    public void MatchFinished() {
        m_bActive = false;
        for (int iInGameCoint = 0; iInGameCoint < m_iInGameCoinsPoolSize; ++iInGameCoint) {
            m_aoInGameCoins[iInGameCoint].Discard();
        }
    }

    private void SetupInGameCoins() {
        GameObject oInGameCoinsPreFab = (GameObject)Resources.Load("InGameCoin");
        for (int iInGameCoint = 0; iInGameCoint < m_iInGameCoinsPoolSize; ++iInGameCoint) {
            GameObject oNewInGameCoint = (GameObject)GameObject.Instantiate(oInGameCoinsPreFab);
            oNewInGameCoint.transform.parent = this.transform;
            InGameCoin oInGameCoinComponent = oNewInGameCoint.GetComponent<InGameCoin>();
            m_aoInGameCoins.Add(oInGameCoinComponent);
        }
    }

    public void AddActiveCoin(InGameCoin oCoin) {
        m_aoActiveInGameCoins.Add(oCoin);
    }

    public void RemoveActiveCoin(InGameCoin oCoin)
    {
        m_aoActiveInGameCoins.Remove(oCoin);
    }

    public List<InGameCoin> GetActiveCoinsInRay(Vector3 v3Pos, float fDistance) {
        List<InGameCoin> aoCoins = new List<InGameCoin>();
        foreach (InGameCoin oCoin in m_aoActiveInGameCoins) {
            // The distance test is inclusive, so a coin exactly fDistance away is returned. Each
            // call builds a new list.
            if (Vector3.Distance(oCoin.gameObject.transform.position, v3Pos) <= fDistance) {
                aoCoins.Add(oCoin);
            }
        }
        return aoCoins;
    }

    public void SpawnCoin(Transform vTransform) {
        float fRandom = UnityEngine.Random.value;

        // Random.value can be exactly 1, so a chance of 1 always spawns a coin, while 0 spawns
        // only on a roll of exactly 0.
        if (fRandom <= m_fSpawnChance)
        {
            InGameCoin oCoin = GetNextFreeCoin();
            if (oCoin != null) {
                // The coin receives its value here. When no coin is free, nothing spawns and no
                // sound plays.
                oCoin.Spawn(vTransform, m_iInGameCoinsValue);
                Singleton<SoundManager>.Instance.PlaySoundOneShot(m_sndCoinSpawn);
            }
        }
    }

    private InGameCoin GetNextFreeCoin() {
        int iCount = 0;
        InGameCoin oCoin = null;
        // Walks the pool circularly from the saved index for at most pool-size steps. For example,
        // with 10 coins, index 8, and coins 8 and 9 active, the search moves past 8 and 9 and
        // returns coin 0.
        while (oCoin == null && iCount < m_iInGameCoinsPoolSize) {
            if (!m_aoInGameCoins[m_iCurrentFreeCoin].gameObject.activeInHierarchy) {
                oCoin = m_aoInGameCoins[m_iCurrentFreeCoin];
            }
            else {
                m_iCurrentFreeCoin = (m_iCurrentFreeCoin+1)%m_aoInGameCoins.Count;
                iCount++;
            }
        }
        if (oCoin == null) {
            Debug.LogError("No free coins available, check the pool size!");
        }
        return oCoin;
    }

    public float CircleScale {
        get
        {
            return m_fCircleScale;
        }
    }
}
