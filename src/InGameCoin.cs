/*
 * A collectible coin that pops out beside a given transform, waits, blinks and then goes back
 * inactive under InGameCoinsManager. Spawn starts scale and position tweens and a 7 s timer; when
 * that fires, BlinkOut and BlinkIn alternate on the same TimerUtils until the blink count is
 * reached, and then HideAndDisable runs. Touched and Discard cancel the timer first, so no later
 * blink callback fires.
 */
using UnityEngine;
using System.Collections;

public class InGameCoin : MonoBehaviour 
{
	private const float m_fShowTime = 7.0f;
	private const float m_fBlinkTime = 1.0f;
    [SerializeField] private float m_iBlinkNum = 0;

	private int m_iCoinValue;
    private TimerUtils m_oTimer = null;
    private InMatchStore m_oInMatchStore = null;

    private Quaternion m_qBaseRotation = Quaternion.identity;

    private Vector3 m_vStartPosition = Vector3.zero;
    private Vector3 m_vEndPosition = Vector3.zero;

    private Vector3 m_v3InitialScale = Vector3.zero;

    private float m_fBetweenBlinkTime = 0;
    private int m_iBlinkCount = 0;

    private Hashtable m_oScaleHT = null;
    private Hashtable m_oMoveHT = null;

	// Use this for initialization
	void Start () 
	{
        m_oTimer = gameObject.GetComponent<TimerUtils>();
		m_oInMatchStore = StoreManager.Instance.m_oInMatchStore;
        m_qBaseRotation = transform.rotation;
        // World scale is captured here because UpdateScale applies the tweened scale with the coin
        // detached.
        m_v3InitialScale = transform.lossyScale;

        // Each blink is an off half and an on half, so with m_iBlinkNum at 4 each half lasts 0.125
        // s.
        m_fBetweenBlinkTime = 1.0f / (2 * m_iBlinkNum);

        // The coin stays inactive until Spawn; the tween tables are built once and reused on each
        // spawn.
        gameObject.SetActive(false);

        m_oScaleHT = iTween.Hash("from", Vector3.zero, "to", m_v3InitialScale,
                       "time", 0.25f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutBack,
                       "onupdate", "UpdateScale", "onupdatetarget", gameObject);

        m_oMoveHT = iTween.Hash("from", 0.0f, "to", 1.0f,
                       "time", 0.25f, "ignoretimescale", true,
                       "onupdate", "UpdatePosition", "onupdatetarget", gameObject);

	}

    void Update()
    {
        // Resets the world rotation every frame so a rotating parent does not turn the coin.
        transform.rotation = m_qBaseRotation;
    }

    public void Spawn(Transform vTransform, int iValue)
    {
        gameObject.SetActive(true);

        // An offset of 0.066 to 0.166 with a random sign is applied along right and opposite along
        // up, so the coin lands diagonally on either side.
        float fDistanceFromCenter = Random.Range(0.066f, 0.166f);
        if (Random.value < 0.5f)
            fDistanceFromCenter = -fDistanceFromCenter;

        m_vStartPosition = vTransform.position;
        m_vEndPosition = vTransform.position + vTransform.right * fDistanceFromCenter + vTransform.up * -fDistanceFromCenter;

        transform.position = m_vStartPosition;
        transform.parent = null;
        transform.localScale = Vector3.zero;

        if (vTransform.parent != null)
        {
            // Parented to the source's grandparent so it follows that object.
            transform.parent = vTransform.parent.parent;
        }

        iTween.ValueTo(this.gameObject, m_oScaleHT);

        iTween.ValueTo(this.gameObject, m_oMoveHT);
		m_iCoinValue = iValue;
		InGameCoinsManager.Instance.AddActiveCoin(this);

        m_oTimer.Start(m_fShowTime, delegate() { BlinkBeforeDisabled(); }, true, false);
    }

    public void Pause()
    {
        m_oTimer.Pause();
    }

    public void UnPause()
    {
        m_oTimer.UnPause();
    }

    public void UpdatePosition(float fRatio)
    {
        transform.position = Vector3.Lerp(m_vStartPosition, m_vEndPosition, fRatio);
    }

    /// <summary>
    /// Applies the tweened scale with no parent, so it acts as world scale; reattaching keeps that
    /// world size whatever the parent's scale is.
    /// </summary>
    public void UpdateScale(Vector3 v3Scale)
    {
        Transform vTempParent = transform.parent;

        transform.parent = null;
        transform.localScale = v3Scale;

        transform.parent = vTempParent;
    }

	public void Touched()
	{
        m_oTimer.Discard();

        m_oInMatchStore.EarnMoney(m_iCoinValue);
		

        HideAndDisable();
    }
    
    public void Discard()
    {
        m_oTimer.Discard();

        HideAndDisable();
    }

    void BlinkBeforeDisabled()
    {
        // Starting at -1 means the first BlinkIn brings the count to 0; with m_iBlinkNum at 2, the
        // coin reappears at counts 0, 1 and 2 and is hidden one interval after the third.
        m_iBlinkCount = -1;
        BlinkOut();
    }

    void BlinkOut()
    {
        GetComponent<Renderer>().enabled = false;

        m_oTimer.Start(m_fBetweenBlinkTime, delegate() { BlinkIn(); }, true, true);
    }

    void BlinkIn()
    {
        GetComponent<Renderer>().enabled = true;
        m_iBlinkCount++;

        if (m_iBlinkCount < m_iBlinkNum)
        {
            m_oTimer.Start(m_fBetweenBlinkTime, delegate() { BlinkOut(); }, true, true);
        }
        else
        {
            m_oTimer.Start(m_fBetweenBlinkTime, delegate() { HideAndDisable(); }, true, true);
        }
    }

    void HideAndDisable()
    {
        // Returns the coin under the manager and off its active list before deactivating it.
        transform.parent = InGameCoinsManager.Instance.transform;
        InGameCoinsManager.Instance.RemoveActiveCoin(this);
        gameObject.SetActive(false);
    }
}
