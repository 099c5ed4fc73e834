/*
 * Pulses the object's uniform scale between 0.4 and 0.6 while fading its material alpha in step,
 * and lets callers pick normal or misstep textures for it and its first child. Show starts the
 * loop with PulseOut. The pulse tweens chain into each other on completion, and each one restarts
 * the matching glow tween, which has no completion callback of its own. Hide or disabling the
 * object stops all tweens on it.
 */
using UnityEngine;
using System.Collections;

public class AnticipationArrowPulse : MonoBehaviour
{
	[SerializeField] private float 	m_fPulseTime;
	[SerializeField] private string 	m_sNormalEnemyTexture;
	[SerializeField] private string 	m_sMisstepEnemyTexture;
	[SerializeField] private string 	m_sNormalEnemyTextureOff;
	[SerializeField] private string 	m_sMisstepEnemyTextureOff;

	private Texture 	m_oNormalEnemy;
	private Texture 	m_oMisstepEnemy;
	private Texture 	m_oNormalEnemyOff;
	private Texture 	m_oMisstepEnemyOff;

	private Hashtable 	m_aPulseOutHash;
	private Hashtable 	m_aPulseInHash;
	private Hashtable 	m_aGlowInHash;
	private Hashtable 	m_aGlowOutHash;

	private void Awake()
	{
		// Scale grows from 0.4 to 0.6 during PulseOut and shrinks back during PulseIn.
		m_aPulseOutHash  	= iTween.Hash(	"from"			, 0.4f,
	                                     	"to"             , 0.6f,
		                                    "time"           , m_fPulseTime,
	                                     	"onupdate"       , "PulseUpdate",
	                                     	"onupdatetarget" , gameObject,
	                                    	"oncomplete"     , "PulseIn",
	                                     	"oncompletetarget", gameObject);

		m_aPulseInHash  		= iTween.Hash(	"from"			, 0.6f,
			 								"to"             , 0.4f,
											"time"           , m_fPulseTime,
											"onupdate"       , "PulseUpdate",
											"onupdatetarget" , gameObject,
											"oncomplete"     , "PulseOut",
											"oncompletetarget", gameObject);

		// The glow value runs opposite to the alpha GlowUpdate writes: during PulseOut the value
		// goes from 1 to 0, so alpha rises from 0 to 1 as the arrow grows.
		m_aGlowOutHash  	= iTween.Hash(	"from"			, 1.0f,
	                                     	"to"             , 0.0f,
		                                    "time"           , m_fPulseTime,
	                                     	"onupdate"       , "GlowUpdate",
	                                     	"onupdatetarget" , gameObject );
	                               

		m_aGlowInHash  		= iTween.Hash(	"from"			, 0.0f,
			 								"to"             , 1.0f,
											"time"           , m_fPulseTime,
											"onupdate"       , "GlowUpdate",
											"onupdatetarget" , gameObject );

		// A texture pair is loaded only when both of its names are non-empty; a path that loads
		// nothing leaves that field unchanged.
		if (m_sNormalEnemyTexture != string.Empty && m_sMisstepEnemyTexture != string.Empty)
		{
			Texture p_oNormalEnemy = Resources.Load(m_sNormalEnemyTexture) as Texture;
			if (p_oNormalEnemy != null)
			{
				m_oNormalEnemy = p_oNormalEnemy;
			}

			p_oNormalEnemy = Resources.Load(m_sMisstepEnemyTexture) as Texture;
			if (p_oNormalEnemy != null)
			{
				m_oMisstepEnemy = p_oNormalEnemy;
			}
		}

		if (m_sNormalEnemyTextureOff != string.Empty && m_sMisstepEnemyTextureOff != string.Empty)
		{
			Texture p_oNormalEnemy = Resources.Load(m_sNormalEnemyTextureOff) as Texture;
			if (p_oNormalEnemy != null)
			{
				m_oNormalEnemyOff = p_oNormalEnemy;
			}

			p_oNormalEnemy = Resources.Load(m_sMisstepEnemyTextureOff) as Texture;
			if (p_oNormalEnemy != null)
			{
				m_oMisstepEnemyOff = p_oNormalEnemy;
			}
		}
	}

	public void Show(bool bMisstepEnemy)
	{
		// Chooses the misstep or normal texture; the first child, if there is one, gets the
		// matching Off variant.
		GetComponent<Renderer>().material.mainTexture = bMisstepEnemy ? m_oMisstepEnemy : m_oNormalEnemy;
		
		if (transform.childCount > 0)
		{
			transform.GetChild(0).GetComponent<Renderer>().material.mainTexture = bMisstepEnemy ? m_oMisstepEnemyOff : m_oNormalEnemyOff;
		}
		PulseOut();
	}

	/// <summary>
	/// Restarts the loop with whatever textures are already set.
	/// </summary>
	public void Show()
	{
		PulseOut();
	}

	public void Hide()
	{
		iTween.Stop(gameObject);
	}

	private void OnDisable()
	{
		iTween.Stop(gameObject);
	}

	private void PulseIn()
	{
		iTween.ValueTo(gameObject, m_aPulseInHash);
		iTween.ValueTo(gameObject, m_aGlowInHash);
	}

	private void PulseOut()
	{
		iTween.ValueTo(gameObject, m_aPulseOutHash);
		iTween.ValueTo(gameObject, m_aGlowOutHash);
	}





	private void PulseUpdate(float fValue)
	{
		transform.localScale = new Vector3(fValue, fValue, fValue);
	}

	private void GlowUpdate(float fValue)
	{
		Color tempColor = transform.GetComponent<Renderer>().material.color;
		tempColor.a = 1.0f - fValue;
		transform.GetComponent<Renderer>().material.color = tempColor;
	}
}
