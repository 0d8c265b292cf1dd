using System;
using UnityEngine;

// A small tween of a UI object: after delayBeforeStart it runs for duration seconds on the UI clock, easing its factor
// from 0 to 1 and handing it to OnUpdate; at its end it calls onFinish and, unless looped, stops (and by default
// removes itself).
public abstract class UIAnimation : MonoBehaviour
{
	public string id = string.Empty;
	public float delayBeforeStart;
	public float duration = 1f;
	public Interpolators.EasingType easingType = Interpolators.EasingType.Linear;
	// When set, shapes the factor instead of easingType.
	public AnimationCurve animationCurve;
	public bool looped;
	public bool playOnStart;
	public bool destroyOnFinish = true;
	public bool ignoreTimeScale = true;
	public Action onFinish;

	float _time;
	float _factor;
	bool _playing;
	int _loopsLeft;

	public bool isPlaying { get { return _playing; } }

	// The eased factor last applied.
	public float factor { get { return _factor; } }

	public float totalDuration { get { return delayBeforeStart + duration; } }

	// Time since the start, the delay included; setting it applies the animation at that time.
	public float Time
	{
		get { return _time; }
		set
		{
			_time = value;
			if (_playing) Apply();
		}
	}

	public UIAnimation Setup(float delay, float duration, Interpolators.EasingType easingType)
	{
		this.delayBeforeStart = delay;
		this.duration = duration;
		this.easingType = easingType;
		return this;
	}

	protected virtual void Start()
	{
		if (playOnStart && !_playing)
			Play();
	}

	public UIAnimation Play()
	{
		return Play(0);
	}

	// Plays, then numLoops times again.
	public UIAnimation Play(int numLoops)
	{
		_loopsLeft = numLoops;
		if (!enabled)
			enabled = true;
		_time = 0f;
		_playing = true;
		OnReset();
		OnPlay();
		_factor = Ease(0f);
		if (delayBeforeStart <= 0f)
			OnUpdate(_factor);
		return this;
	}

	// Plays even when the object is inactive, applying the first frame at once.
	public void ForcePlay()
	{
		Play(_loopsLeft);
		OnUpdate(_factor);
	}

	public void Stop()
	{
		if (!_playing)
			return;
		_playing = false;
		OnStop();
	}

	void Update()
	{
		if (!_playing)
			return;
		_time += TimeManager.GetUIAnimationDeltaTime(ignoreTimeScale);
		Apply();
	}

	void Apply()
	{
		float t = _time - delayBeforeStart;
		if (t < 0f)
			return;
		if (looped && duration > 0f && t >= duration)
		{
			_time = delayBeforeStart + Mathf.Repeat(t, duration);
			_factor = Ease((_time - delayBeforeStart) / duration);
			OnUpdate(_factor);
			if (onFinish != null)
				onFinish();
			return;
		}
		float linear = duration > 0f ? Mathf.Clamp01(t / duration) : 1f;
		_factor = Ease(linear);
		OnUpdate(_factor);
		if (linear >= 1f && !looped)
		{
			if (_loopsLeft > 0)
			{
				_loopsLeft--;
				_time = delayBeforeStart;
				return;
			}
			Finish();
		}
	}

	void Finish()
	{
		_playing = false;
		OnStop();
		if (onFinish != null)
			onFinish();
		if (destroyOnFinish && !_playing)
			Destroy(this);
	}

	float Ease(float linear)
	{
		return animationCurve != null && animationCurve.length > 0 ? animationCurve.Evaluate(linear) : Interpolators.Ease(easingType, linear);
	}

	protected virtual void OnPlay() { }
	protected virtual void OnUpdate(float factor) { }
	protected virtual void OnStop() { }
	protected virtual void OnReset() { }
}
