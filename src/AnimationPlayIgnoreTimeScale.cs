/*
 * Adds a coroutine extension that plays a legacy Animation clip without regard to Time.timeScale,
 * by advancing the clip's normalized time with unscaled delta time and sampling it once per frame.
 * It has to be run through StartCoroutine.
 */
using UnityEngine;
using System.Collections;

public static class AnimationPlayIgnoreTimeScale {
    
    /// <summary>
    /// Example: a 2 s Loop clip at 0.5 s of unscaled time gets normalizedTime 0.25, and at 2.1 s
    /// the progress wraps to 0.1. With ignoreTimeScale false, the clip plays normally and
    /// onComplete is never called.
    /// </summary>
    public static IEnumerator Play(this Animation animation, string clipName, bool ignoreTimeScale = true, System.Action onComplete = null)
    {
        if(ignoreTimeScale) {
            AnimationState _currState = animation[clipName];
            bool isPlaying = true;
            float _progressTime = 0.0F;
            bool _inReversePlaying = false;
                
            animation.Play (clipName);
            
            while(isPlaying) {
                _progressTime += Time.unscaledDeltaTime;
                _currState.normalizedTime = _inReversePlaying ? 1.0f - _progressTime/_currState.length : _progressTime/_currState.length;
                animation.Sample();
                if(_progressTime >= _currState.length) {
                    // Once ends the loop; PingPong wraps and reverses direction; ClampForever
                    // keeps sampling and never reaches onComplete; any other mode warns and ends.
                    if(_currState.wrapMode == WrapMode.Once) {
                        isPlaying = false;
                    } else if(_currState.wrapMode == WrapMode.Loop) {
                        _progressTime -= _currState.length;
                    } else if(_currState.wrapMode == WrapMode.PingPong) {
                        _progressTime -= _currState.length;
                        _inReversePlaying = !_inReversePlaying;
                    } else if(_currState.wrapMode == WrapMode.ClampForever) {
                        //Nothing to do here~
                    } else {
                        Debug.LogWarning("A Default Anim Finished. Animation should be played with wrap mode specified.");
                        isPlaying = false;
                    }
                }
                yield return new WaitForEndOfFrame();
            }
            if(onComplete != null) {
                onComplete();
            }
        } else {
            if(onComplete != null) {
                Debug.LogWarning("onComplete will not be called when you set \"ignoreTimeScale\" to true. Use Unity's animation handler instead!)");
            }
            animation.Play(clipName);
        }   
    }
}
