/*
 * Plays the horns' clips while ignoring time scale. Show plays the intro, and the intro's end
 * starts the idle clip, which restarts itself each time it ends. Hide stops all coroutines to
 * break that loop, then plays the exit clip with no follow-up.
 */
using UnityEngine;

public class Horns : MonoBehaviour
{
	private const string m_ksHornsIn = "Horns_MM_In";
	private const string m_ksHornsOut = "Horns_MM_Out";
	private const string m_ksHornsIdle = "Horns_MM_Idle";
	[SerializeField] private GameObject m_oHorns;
	[SerializeField] private GameObject m_oHornsImage;

	void StartIdle ()
	{
		StartCoroutine( AnimationPlayIgnoreTimeScale.Play(m_oHornsImage.GetComponent<Animation>(), m_ksHornsIdle, true, StartIdle));
	}

	public void Show()
	{
		StartCoroutine( AnimationPlayIgnoreTimeScale.Play(m_oHornsImage.GetComponent<Animation>(), m_ksHornsIn, true, StartIdle));
	}
	
	public bool IsActive()
	{
		// Reads the container's active state; Show and Hide only play clips and do not change it.
		return m_oHorns.activeInHierarchy;
	}

	public void Hide()
	{
		StopAllCoroutines ();
		StartCoroutine( AnimationPlayIgnoreTimeScale.Play(m_oHornsImage.GetComponent<Animation>(), m_ksHornsOut, true,null));
	}
}
