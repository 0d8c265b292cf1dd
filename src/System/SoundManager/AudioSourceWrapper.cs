using UnityEngine;

/// <summary>
/// An AudioSource that SoundManager plays its sounds on: at the sound's volume times the player's music or sound
/// volume (SoundManager.MusicVolume / SoundVolume, followed while it plays) times SoundMultiplier, fading in, out
/// (to stop) and to a pause over the times it is given.
/// </summary>
public class AudioSourceWrapper : MonoBehaviour
{
	private AudioSource _source;
	private SoundInformation _info;

	private float _fade = 1f;
	private float _fadeSpeed;
	private float _fadeTarget = 1f;
	private bool _stopping;
	private bool _pausing;
	private bool _paused;
	private float _startTime = float.NegativeInfinity;

	public float SoundMultiplier = 1f;

	// Seconds since the last sound started on this source.
	public float duration
	{
		get { return Time.realtimeSinceStartup - _startTime; }
	}

	public void Init(Transform parent = null)
	{
		EnsureSource();
		if (parent != null)
		{
			transform.parent = parent;
			transform.localPosition = Vector3.zero;
		}
	}

	public void Play(SoundInformation info, AudioClipWrapper clip, float fadein)
	{
		Play(info, transform.position, clip, fadein);
	}

	public void Play(SoundInformation info, Vector3 position, AudioClipWrapper clip, float fadein)
	{
		EnsureSource();
		_info = info;
		_source.Stop();
		_source.clip = clip.clip;
		_source.loop = info.loop;
		_source.spatialBlend = info.spatial ? 1f : 0f;
		if (info.spatial)
		{
			transform.position = position;
		}
		_stopping = false;
		_pausing = false;
		_paused = false;
		FadeTo(fadein > 0f ? 0f : 1f, 1f, fadein);
		_startTime = Time.realtimeSinceStartup;
		_source.Play();
	}

	public void Stop(float fadeTime)
	{
		EnsureSource();
		if (!_source.isPlaying || fadeTime <= 0f)
		{
			_source.Stop();
			_stopping = false;
			_pausing = false;
			_paused = false;
			return;
		}
		_stopping = true;
		_pausing = false;
		FadeTo(_fade, 0f, fadeTime);
	}

	public void Pause(float fadeOutTime)
	{
		EnsureSource();
		if (!_source.isPlaying || _stopping)
		{
			return;
		}
		if (fadeOutTime <= 0f)
		{
			PauseNow();
			return;
		}
		_pausing = true;
		FadeTo(_fade, 0f, fadeOutTime);
	}

	public void Resume(float fadeInTime)
	{
		EnsureSource();
		if (!_paused && !_pausing)
		{
			return;
		}
		_pausing = false;
		if (_paused)
		{
			_paused = false;
			_source.Play();
		}
		FadeTo(_fade, 1f, fadeInTime);
	}

	public bool Playing()
	{
		return _source != null && (_source.isPlaying || _paused);
	}

	public bool Playing(string id)
	{
		return _info != null && _info.id == id && Playing();
	}

	public bool Stopping()
	{
		return _stopping;
	}

	private void Update()
	{
		if (_source == null)
		{
			return;
		}
		if (_fade != _fadeTarget)
		{
			float step = _fadeSpeed * Time.unscaledDeltaTime;
			_fade = Mathf.Abs(_fadeTarget - _fade) <= step ? _fadeTarget : _fade + Mathf.Sign(_fadeTarget - _fade) * step;
			if (_fade == _fadeTarget && _fadeTarget == 0f)
			{
				if (_stopping)
				{
					_stopping = false;
					_source.Stop();
				}
				else if (_pausing)
				{
					PauseNow();
				}
			}
		}
		ApplyVolume();
	}

	private void PauseNow()
	{
		_pausing = false;
		_paused = true;
		_source.Pause();
	}

	private void FadeTo(float from, float to, float time)
	{
		_fade = time > 0f ? from : to;
		_fadeTarget = to;
		_fadeSpeed = time > 0f ? Mathf.Abs(to - from) / time : 0f;
		ApplyVolume();
	}

	private void ApplyVolume()
	{
		if (_info == null)
		{
			return;
		}
		float playerVolume = _info.music ? SoundManager.MusicVolume : SoundManager.SoundVolume;
		_source.volume = _info.volume * playerVolume * SoundMultiplier * _fade;
	}

	private void EnsureSource()
	{
		if (_source == null)
		{
			_source = GetComponent<AudioSource>();
			if (_source == null)
			{
				_source = gameObject.AddComponent<AudioSource>();
			}
			_source.playOnAwake = false;
		}
	}
}
