/*
 * Drives a menu backdrop built from the child objects of one container; each child fades between
 * black and its own material colour and plays a looping rotation clip. Initialize caches every
 * child's starting colour and clip name, then blacks the child out, so Show can fade in from
 * black. Start picks the mode from the loaded scene: in the menu scene the backdrop is shown once
 * and locked on, and in the game scene it starts switched off. Show and Hide run only while the
 * lock is off, and all tweens ignore time scale so they keep running while the game is paused.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BackgroundCave : MonoBehaviour
{
    [SerializeField]
    private GameObject m_oBackgroundCave;
    /// <summary>
    /// Maps each child to the colour its material had at startup; Show fades back to that colour,
    /// and Hide, DeactivateBackground and RestartAnims walk the same keys.
    /// </summary>
    private Dictionary<GameObject, Color> m_aoCaves = new Dictionary<GameObject, Color>();
    /// <summary>
    /// Filled by Initialize by child index, so the container is expected to have no more than six
    /// children.
    /// </summary>
    private string[] m_asCaveAnims = new string[6];
	private const string m_ksGameLevel = "GameLevel";
	private const string m_ksMenuLevel = "MenuLevel";
	/// <summary>
	/// Once true, Show and Hide return without doing anything.
	/// </summary>
	private bool m_bAlwaysActive;
    private readonly Color m_cBlackColor = new Color(0, 0, 0, 1);

    private const float m_kfInOutAnimLength = 0.6f;
    private const string m_ksCaveAnim = "Cave_Rotation_0";

    //
    // MONOBEHAVIOUR METHODS
    //
    #region Monobehaviour Methods
    private void Start()
    {
        Initialize();

        // Show runs before the flag is set, so the menu scene still gets one full fade-in.
        if (Application.loadedLevelName.Equals(m_ksMenuLevel))
        {
			Show();
			m_bAlwaysActive = true;
		}
        else if (Application.loadedLevelName.Equals(m_ksGameLevel))
        {
			DeactivateBackground();
			m_bAlwaysActive = false;
		}
    }
    #endregion

    //
    // PUBLIC METHODS
    //
    #region Public Methods
    public void Show()
    {
        // The counter walks the keys alongside the dictionary, so each child gets the clip name
        // stored at its index.
        if (!m_bAlwaysActive)
        {
            m_oBackgroundCave.SetActive(true);

            int i = 0;
            foreach (GameObject key in m_aoCaves.Keys)
            {
                // Each clip calls RestartAnims when it ends, which keeps the rotation looping
                // while the backdrop is active.
                StartCoroutine(AnimationPlayIgnoreTimeScale.Play(
                    key.GetComponent<Animation>(), m_asCaveAnims[i], true, RestartAnims));

                iTween.ColorTo(key, iTween.Hash(
                    "color", m_aoCaves[key],
                    "time", m_kfInOutAnimLength,
                    "ignoretimescale", true));

                i++;
            }
        }
    }
    
	public bool IsActive()
	{
		return m_oBackgroundCave.activeInHierarchy;
	}

    public void Hide()
    {
		if (!m_bAlwaysActive) {
						foreach (GameObject key in m_aoCaves.Keys) {
								iTween.ColorTo (key, iTween.Hash (
						"color", m_cBlackColor,
		                "time", m_kfInOutAnimLength,
                                          "ignoretimescale",true));
						}

						// Deactivation waits the length of the fade, so the children reach black
						// before the container is switched off.
						StartCoroutine (Wait (m_kfInOutAnimLength, DeactivateBackground));
				}			
    }
    #endregion

    //
    // PRIVATE METHODS
    //
    #region Private Methods
    private void DeactivateBackground()
    {
        foreach (GameObject key in m_aoCaves.Keys)
        {
            // Stops any colour tween still running on a child before the container goes inactive.
            iTween.Stop(key);
        }

        m_oBackgroundCave.SetActive(false);
    }

    private void Initialize()
    {
        for (int i = 0; i < m_oBackgroundCave.transform.childCount; i++)
        {
            GameObject oCave = m_oBackgroundCave.transform.GetChild(i).gameObject;
            // The material's current colour becomes this child's fade-in target; setting black
            // afterwards makes the first Show start from black.
            m_aoCaves.Add(oCave, oCave.GetComponent<Renderer>().material.color);
            oCave.GetComponent<Renderer>().material.color = m_cBlackColor;
            // The index is appended as text; for example, child 2 gets "Cave_Rotation_02".
            m_asCaveAnims[i] = m_ksCaveAnim + i;
        }
    }

    private IEnumerator Wait(float fTime, Action OnAfterWait)
    {
        yield return new WaitForSeconds(fTime);
        OnAfterWait();
    }

    private void RestartAnims()
    {
        // Restarts only while the container is active, so once the backdrop is deactivated the
        // clips stop looping.
        if (m_oBackgroundCave.activeInHierarchy)
        {
            int i = 0;
            foreach (GameObject key in m_aoCaves.Keys)
            {
                StartCoroutine(AnimationPlayIgnoreTimeScale.Play(
                    key.GetComponent<Animation>(), m_asCaveAnims[i], true, RestartAnims));

                i++;
            }
        }
    }
    #endregion
}
