using UnityEngine;
using System.Collections.Generic;

/////////////////////////////////////////////////////////////////////////////////////////////////////
// Class TacticalPauseEffect
/////////////////////////////////////////////////////////////////////////////////////////////////////
public class TacticalPauseEffect: MonoBehaviour {
	
	#region CONSTANTS AND STATIC ATTRIBUTES
	private const string m_ksSaturationProperty = "_SaturationAmount";
	private const string m_ksContrastProperty = "_ContrastAmount";
	private const float m_kfInOutAnimLength = 0.6f;
	#endregion

	#region INSPECTOR ATTRIBUTES
	[SerializeField]
	private GameObject[] m_aoEffectObject;	// List of objects that will be affected by the effect
	[SerializeField]
	private GameObject[] m_aoObjectToShowOnlyWithEffect;   // List of objects that will be hidden or shown at the effect end
	[SerializeField]
	private Shader[] m_aoBSCShader;			// Shader applied to the objects during the effect
	[SerializeField]
	private Shader[] m_aoBaseShader;			// Original shaders from the objects
	
	[SerializeField]
	private float m_fContrast = 0.5f;	// Contrast the objects will have when TP starts
	[SerializeField]
	private float m_fSaturation = 0.5f;	// Saturation the objects will have when TP starts
	#endregion
	
	#region PRIVATE ATTRIBUTES
	private float m_fActualContrast = 1.0f;	// Current level of the contrast being applied
	private float m_fActualSaturation = 1.0f;	// Current level of the saturation being applied
	private bool m_bEffectActive;
	#endregion

	#region MONOBEHAVIOUR CALLS
	private void OnEnable() {
		// Subscribe to events
		GameManager.Instance.OnTacticalPause += StartEffect;
		GameManager.Instance.OnRestartMatch += Restore;
		GameManager.Instance.OnPause += PauseEffect;
		GameManager.Instance.OnUnpause += UnpauseEffect;
	}
	
	private void OnDisable() {
		if (GameManager.IsAvailable) {
			// Unsubscribe to events
			GameManager.Instance.OnTacticalPause -= StartEffect;
			GameManager.Instance.OnRestartMatch -= Restore;
			GameManager.Instance.OnPause -= PauseEffect;
			GameManager.Instance.OnUnpause -= UnpauseEffect;
		}
	}
	#endregion
	
	#region AUXILIAR FUNCTIONS
	
	private void StartEffect() {
		m_bEffectActive = true;

		// Show only with effect objecst
		for (int i=0; i<m_aoObjectToShowOnlyWithEffect.Length; i++) {
			if(m_aoObjectToShowOnlyWithEffect[i] != null)
				m_aoObjectToShowOnlyWithEffect[i].SetActive(true);
		}
		
		// Apply color correction shader
		for (int i=0; i<m_aoEffectObject.Length; i++) {
			// m_aoBSCShader is read with the same index, so it needs at least as many entries as
			// m_aoEffectObject.
			if(m_aoEffectObject[i] != null)
				m_aoEffectObject[i].GetComponent<Renderer>().material.shader = m_aoBSCShader[i];
		}
		
		// Kill actual effects
		iTween.Stop(gameObject);
		// Contrast Up
		float fActualAnimLength = m_kfInOutAnimLength * (m_fActualContrast - m_fContrast) / (1f - m_fContrast);
		// ignoretimescale makes the tween advance on unscaled time, regardless of Time.timeScale.
		iTween.ValueTo(gameObject, iTween.Hash("time", fActualAnimLength, "ignoretimescale", true, "from", m_fActualContrast, "to", m_fContrast, "onupdate", "UpdateContrast", "onupdatetarget", gameObject));
		// Cool colors
		iTween.ValueTo(gameObject, iTween.Hash("time", fActualAnimLength, "ignoretimescale", true, "from", m_fActualSaturation, "to", m_fSaturation, "onupdate", "UpdateSaturation", "onupdatetarget", gameObject, "oncomplete", "EffectFinished", "oncompletetarget", gameObject));
		
	}

	private void EffectFinished() {
		m_bEffectActive = false;
	}
	
	/// <summary>
	/// On game pause
	/// </summary>
	private void PauseEffect() {
		// Pause tweens
		if (m_bEffectActive) {
			iTween.Pause(gameObject);
		}
	}

	/// <summary>
	/// On game unpause
	/// </summary>
	private void UnpauseEffect() {
		// Unpause tweens
		if (m_bEffectActive) {
			iTween.Resume(gameObject);
		}
	}
	
	/// <summary>
	/// Computes the remaining time to get full colors
	/// </summary>
	/// <returns>Remaining time, this function does not consider Time.timeScale (uses unscaled time).</returns>
	public float RemainingTimeToNormalEffect() {
		// With m_fContrast 0.5, a current contrast of 0.5 returns 0.6 s and a current contrast of
		// 0.75 returns 0.3 s.
		float fActualAnimLength = m_kfInOutAnimLength * (1.0f - m_fActualContrast) / (1.0f - m_fContrast);
		return fActualAnimLength;
	}

	public void StopEffect () {
		// Marked active so PauseEffect and UnpauseEffect also act on the restore tweens.
		// RestoreShaders clears the flag when they complete.
		m_bEffectActive = true;
		
		// Kill actual effects
		iTween.Stop(gameObject);
		
		// Stop pause effect
		float fActualAnimLength = m_kfInOutAnimLength * (1.0f - m_fActualContrast) / (1.0f - m_fContrast);
		iTween.ValueTo(gameObject, iTween.Hash("time", fActualAnimLength, "ignoretimescale", true, "from", m_fActualContrast, "to", 1f, "onupdate", "UpdateContrast", "onupdatetarget", gameObject));
		iTween.ValueTo(gameObject, iTween.Hash("time", fActualAnimLength, "ignoretimescale", true, "from", m_fActualSaturation, "to", 1f, "onupdate", "UpdateSaturation", "onupdatetarget", gameObject, "oncomplete", "RestoreShaders", "oncompletetarget", gameObject));
	}
	
	private void RestoreShaders() {
		
		EffectFinished();
		
		// Restore the shader
		for (int i=0; i<m_aoEffectObject.Length; i++) {
			// Same pairing as the apply loop: m_aoBaseShader[i] is the shader put back on
			// m_aoEffectObject[i].
			if(m_aoEffectObject[i] != null)
				m_aoEffectObject[i].GetComponent<Renderer>().material.shader = m_aoBaseShader[i];
		}
		
		// Hide only with effect objecst
		for (int i=0; i<m_aoObjectToShowOnlyWithEffect.Length; i++) {
			if(m_aoObjectToShowOnlyWithEffect[i] != null)
				m_aoObjectToShowOnlyWithEffect[i].SetActive(false);
		}
	}
	
	/// <param name="fSaturation">Saturation level to apply</param>
	private void UpdateSaturation(float fSaturation) {
		m_fActualSaturation = fSaturation;
		for (int i=0; i<m_aoEffectObject.Length; i++) {
			// Materials without the property are skipped rather than set.
			if(m_aoEffectObject[i] != null && m_aoEffectObject[i].GetComponent<Renderer>().material.HasProperty(m_ksSaturationProperty)) {
				m_aoEffectObject[i].GetComponent<Renderer>().material.SetFloat(m_ksSaturationProperty, fSaturation);
			}
		}
	}

	/// <param name="fContrast">Contrast level to apply</param>
	private void UpdateContrast(float fContrast) {
		m_fActualContrast = fContrast;
		for (int i=0; i<m_aoEffectObject.Length; i++) {
			if(m_aoEffectObject[i] != null && m_aoEffectObject[i].GetComponent<Renderer>().material.HasProperty(m_ksContrastProperty)) {
				m_aoEffectObject[i].GetComponent<Renderer>().material.SetFloat(m_ksContrastProperty, fContrast);
			}
		}
	}
	
	private void Restore() {
		// Tweens stop first so a pending onupdate cannot overwrite the reset to full contrast and
		// saturation.
		iTween.Stop(gameObject);
		UpdateContrast(1f);
		UpdateSaturation(1f);
		RestoreShaders();
	}
	#endregion
}
