/*
 * Makes the object's material alpha cycle between 1 and 0 for as long as the object is enabled.
 * Two iTween value tweens, built once in Awake, each start the other when they complete, so
 * enabling starts an endless fade-out/fade-in loop and disabling stops every iTween on the object.
 */
using UnityEngine;
using System.Collections;

public class AnticipationArrowGlow : MonoBehaviour
{
	[SerializeField] private float m_fGlowTime;

	private Hashtable m_aGlowOutHash;
	private Hashtable m_aGlowInHash;

	private void Awake()
	{
		// Both hashes capture m_fGlowTime at Awake, so later changes to it do not affect the loop.
		m_aGlowOutHash  	= iTween.Hash(	"from"			, 1.0f,
	                                     	"to"             , 0.0f,
		                                    "time"           , m_fGlowTime,
	                                     	"onupdate"       , "GlowUpdate",
	                                     	"onupdatetarget" , gameObject,
	                                    	"oncomplete"     , "GlowIn",
	                                     	"oncompletetarget", gameObject);

		m_aGlowInHash  		= iTween.Hash(	"from"			, 0.0f,
			 								"to"             , 1.0f,
											"time"           , m_fGlowTime,
											"onupdate"       , "GlowUpdate",
											"onupdatetarget" , gameObject,
											"oncomplete"     , "GlowOut",
											"oncompletetarget", gameObject);
	}

	private void OnEnable()
	{
		GlowOut();
	}

	private void OnDisable()
	{
		// Stopping here breaks the chain, since each tween starts the next one from its completion
		// callback.
		iTween.Stop(gameObject);
	}

	private void GlowIn()
	{
		iTween.ValueTo(gameObject, m_aGlowInHash);
	}

	private void GlowOut()
	{
		iTween.ValueTo(gameObject, m_aGlowOutHash);
	}





	/// <summary>
	/// iTween calls this by name each frame with the current value, which becomes the alpha.
	/// </summary>
	private void GlowUpdate(float fValue)
	{
		Color tempColor = GetComponent<Renderer>().material.color;
		tempColor.a = fValue;
		GetComponent<Renderer>().material.color = tempColor;
	}
}
