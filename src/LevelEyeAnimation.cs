/*
 * Switches at random between the object's own Animation clip and a random texture animation on its
 * first child's AnimationManager. After the transform clip, a timer re-rolls the choice. After a
 * texture animation finishes, the AnimationManager's event starts the transform clip.
 */
using UnityEngine;

public class LevelEyeAnimation : MonoBehaviour
{
	private const float mk_fChildYOffset 	= 0.027f;
	private const float mk_fChildYOffsetDF 	= 25;

	private AnimationManager m_oEyeAnimation;
	private TimerUtils m_oTimer;

	void Start()
	{
		m_oEyeAnimation = transform.GetChild(0).GetComponent<AnimationManager>();
		m_oEyeAnimation.OnAnimFinished += PlayTransformAnimation;
		// Lowers this object and raises each child by the same local amount.
		Vector3 v3Pos = transform.localPosition;
		v3Pos.y -= mk_fChildYOffset;
		transform.localPosition = v3Pos;

		for (int i=0; i < transform.childCount; ++i)
		{
			Transform oTransform = transform.GetChild(i);
			v3Pos = oTransform.localPosition;
			v3Pos.y += mk_fChildYOffset;
			oTransform.localPosition = v3Pos;
		}

		m_oTimer = gameObject.AddComponent<TimerUtils>();

		CheckRandomPlay();
	}

	void Update()
	{
	}

	private void CheckRandomPlay()
	{
		// Even odds: 0.5 and above plays the transform clip; below that, the clip is stopped and a
		// texture animation plays.
		float fRandom = Random.value;
		if (fRandom >= 0.5f)
		{
			PlayTransformAnimation();
		}
		else
		{
			GetComponent<Animation>().Stop();
			PlayTextureAnim();
		}
	}

	private void PlayTransformAnimation()
	{
		GetComponent<Animation>().Play();
		m_oTimer.Start(GetComponent<Animation>().clip.length, CheckRandomPlay);
	}

	private void PlayTextureAnim()
	{
		m_oEyeAnimation.PlayRandomAnimation();
	}
}
