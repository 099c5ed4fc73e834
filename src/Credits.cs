/*
 * Scrolls a credits panel upward once Show is called and snaps it back to its recorded start
 * position after it passes a maximum height, so the credits loop. Start must run first, since it
 * records that start position. Swiping on the slider is disabled while it sits below a minimum
 * height.
 */
using UnityEngine;

public class Credits : MonoBehaviour 
{
	[SerializeField] private GameObject m_oCreditsInterface;
	[SerializeField] private Swipe m_oCreditsSlider;
	[SerializeField] private float m_fScrollingSpeed;
	[SerializeField] private float m_fMinCreditsLength;
	[SerializeField] private float m_fMaxCreditsLength;
	[SerializeField] private GameObject m_oBack;
	[SerializeField] private bool m_bAmazon;
	
	private Vector3 m_v3OriginalCreditsSliderPos;
	private bool m_bScrolling;

	void Start () 
	{
		m_v3OriginalCreditsSliderPos = m_oCreditsSlider.transform.position;
		Hide();
	}
	
	void Update () 
	{
		if(m_bScrolling)
		{
			// Unscaled time keeps the credits scrolling even when Time.timeScale is zero.
			m_oCreditsSlider.transform.Translate(Vector3.up * m_fScrollingSpeed * Time.unscaledDeltaTime);

			if(m_oCreditsSlider.transform.position.y < m_fMinCreditsLength)
			{
				m_oCreditsSlider.Disable();
			}
			else if(!m_oCreditsSlider.IsEnable)
			{
				m_oCreditsSlider.Enable(false);
			}
			
			if(m_oCreditsSlider.transform.position.y > m_fMaxCreditsLength)
			{
				m_oCreditsSlider.transform.position = m_v3OriginalCreditsSliderPos;
			}
		}
	}

	public void Show()
	{
		m_oCreditsInterface.SetActive(true);
		m_oCreditsSlider.Enable(true);
		m_bScrolling = true;
		if(!m_bAmazon)
		{
			m_oBack.SetActive(false);
		}
	}
	
	public void Hide()
	{
		m_oCreditsSlider.Disable();
		m_oCreditsInterface.SetActive(false);
	}
}
