using System;
using UnityEngine;

/// <summary>
/// The game's time scale: slow motion effects and the pause, and the deltas that gameplay and UI animations use.
/// Its instance ticks OnUpdate every frame for the actions that update themselves.
/// </summary>
public class TimeManager : FixedTimestepDriver
{
	public event Action OnUpdate;

	private static bool _paused;

	private static float _timeScaleBeforePause = 1f;

	public static float TimeScale
	{
		get { return Time.timeScale; }
	}

	// The frame's real time while the game runs (slow motion does not stretch it), none while it is paused.
	public static float DeltaTimeScaled
	{
		get { return TimeScale > 0f ? RealtimeDelta : 0f; }
	}

	public static float Realtime
	{
		get { return Time.realtimeSinceStartup; }
	}

	public static float RealtimeDelta
	{
		get { return Time.unscaledDeltaTime; }
	}

	public static float GetRealTime()
	{
		return Realtime;
	}

	public static float GetUIAnimationDeltaTime(bool ignoreTimeScale)
	{
		return ignoreTimeScale ? RealtimeDelta : DeltaTimeScaled;
	}

	public static void RunSlomoEffectImmediately(float timeScale)
	{
		if (_paused)
		{
			_timeScaleBeforePause = timeScale;
		}
		else
		{
			Time.timeScale = timeScale;
		}
	}

	public static bool IsPaused()
	{
		return _paused;
	}

	public static void Pause()
	{
		if (!_paused)
		{
			_paused = true;
			_timeScaleBeforePause = Time.timeScale;
			Time.timeScale = 0f;
		}
	}

	public static void Resume()
	{
		if (_paused)
		{
			_paused = false;
			Time.timeScale = _timeScaleBeforePause;
		}
	}

	public static void Reset()
	{
		_paused = false;
		_timeScaleBeforePause = 1f;
		Time.timeScale = 1f;
	}

	private void Update()
	{
		if (OnUpdate != null)
		{
			OnUpdate();
		}
	}
}
