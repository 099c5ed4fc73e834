// SFXManager's pools: an effect plays from its pool and, once its particles are dead, goes back to be played again.
using UnityEngine;
using Xunit;

public class SoundTests
{
	[Fact]
	public void APooledEffectPlaysAndIsReusedOnceFinished()
	{
		UnityHost.Reset();
		UnityHost.RegisterScene("Sound", () =>
		{
			GameObject oManager = Scenes.Obj("SFXManager");
			Scenes.Add<SFXManager>(oManager);
			GameObject oBlood = Scenes.Obj("SFX_Blood", oManager);
			oBlood.tag = "SFX";
			// Blood's particles last 1 second plus 0.5 seconds of lifetime and do not loop, so the
			// effect can only be counted as finished after about 1.5 seconds of run time.
			Scenes.Add<ParticleSystem>(oBlood, "duration", 1f, "startLifetime", 0.5f, "loop", false);
			Scenes.Add<AudioSource>(oBlood);
			Scenes.Add<SFXData>(oBlood, "m_eEmitterType", SFXEnum.BLOOD, "m_iEmitterCount", 2);
			GameObject oPoof = Scenes.Obj("SFX_Poof", oManager);
			oPoof.tag = "SFX";
			// The poof sits 0.5 to the right of the manager, and this local offset is expected to
			// be added to the play position.
			oPoof.transform.localPosition = new Vector3(0.5f, 0f, 0f);
			Scenes.Add<ParticleSystem>(oPoof, "duration", 1f, "startLifetime", 0.5f);
			Scenes.Add<SFXData>(oPoof, "m_eEmitterType", SFXEnum.ENE_GENERATOR_POOF, "m_iEmitterCount", 2);
		});
		UnityHost.LoadLevel("Sound");
		UnityHost.Step(Host.Frame);
		SFXManager oSFX = Singleton<SFXManager>.Instance;

		// Two plays while the first still runs must take different slots of the blood pool.
		int iFirst = oSFX.Play(SFXEnum.BLOOD, new Vector3(3f, 1f, 0f));
		int iSecond = oSFX.Play(SFXEnum.BLOOD, Vector3.zero);
		GameObject oFirst = oSFX.GetSFX(SFXEnum.BLOOD, iFirst);
		Assert.NotEqual(iFirst, iSecond);
		Assert.True(oFirst.activeSelf);
		Assert.Equal(new Vector3(3f, 1f, 0f), oFirst.transform.position);
		Assert.True(oSFX.IsPlaying(SFXEnum.BLOOD, iFirst));
		bool bFinished = false;
		oSFX.RegisterFXFinish(SFXEnum.BLOOD, iFirst, () => bFinished = true);

		// At 1 second the particles are still alive, so the slot stays active and keeps its
		// position.
		UnityHost.Run(1f);
		Assert.True(oSFX.IsAlive(SFXEnum.BLOOD, iFirst));
		Assert.True(oFirst.activeSelf);
		// A total of 1.6 seconds passes 1.5, so the callback fires and the object goes back under
		// the manager, inactive.
		UnityHost.Run(0.6f);
		Assert.True(bFinished);
		Assert.False(oFirst.activeSelf);
		Assert.Same(oSFX.transform, oFirst.transform.parent);

		// The freed slot is handed out again, so the play returns the first index.
		Assert.Equal(iFirst, oSFX.Play(SFXEnum.BLOOD, Vector3.zero));
		Assert.True(oFirst.activeSelf);
		Assert.True(oSFX.IsPlaying(SFXEnum.BLOOD, iFirst));

		// A flipped effect is offset the other way; the next one, not flipped, is offset as made
		int iFlipped = oSFX.Play(SFXEnum.ENE_GENERATOR_POOF, new Vector3(3f, 1f, 0f), SFXManager.Hash("flipXLocalPosition", true), false);
		// Flipped, the offset is subtracted: x is 3 minus 0.5, which gives 2.5.
		Assert.Equal(new Vector3(2.5f, 1f, 0f), oSFX.GetSFX(SFXEnum.ENE_GENERATOR_POOF, iFlipped).transform.position);
		int iPlain = oSFX.Play(SFXEnum.ENE_GENERATOR_POOF, new Vector3(3f, 1f, 0f), false);
		// Not flipped, x is 3 plus 0.5, which gives 3.5, so the earlier flip does not carry over
		// to this play.
		Assert.Equal(new Vector3(3.5f, 1f, 0f), oSFX.GetSFX(SFXEnum.ENE_GENERATOR_POOF, iPlain).transform.position);
	}
}
