using System.Collections.Generic;
using UnityEngine;

// Plays the sprites of the atlas whose names start with the sprite's own name (less its trailing digits) as frames,
// framesPerSecond, once or looped.
public class UISpriteAnimationCustom : MonoBehaviour
{
	public float framesPerSecond = 30f;
	public bool loop;
	public string namePrefix = string.Empty;

	private UISprite _sprite;
	private List<string> _names = new List<string>();
	private float _delta;
	private int _index;
	private bool _playing;

	public int frames
	{
		get { return _names.Count; }
	}

	public bool isPlaying
	{
		get { return _playing && enabled; }
	}

	public void Init()
	{
		_sprite = GetComponent<UISprite>();
		_names.Clear();
		if (_sprite == null)
			return;
		string prefix = namePrefix;
		if (string.IsNullOrEmpty(prefix))
			prefix = _sprite.spriteName.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9');
		if (_sprite.atlas != null)
		{
			foreach (UIAtlas.Sprite s in _sprite.atlas.spriteList)
			{
				if (s.name.StartsWith(prefix))
					_names.Add(s.name);
			}
			_names.Sort();
		}
	}

	public void Reset()
	{
		_index = 0;
		_delta = 0f;
		_playing = true;
		SetFrame(0);
	}

	public void SetFrame(int index)
	{
		if (_sprite == null || _names.Count == 0)
			return;
		_index = Mathf.Clamp(index, 0, _names.Count - 1);
		_sprite.spriteName = _names[_index];
	}

	void Update()
	{
		if (!_playing || _names.Count == 0 || framesPerSecond <= 0f)
			return;
		_delta += Time.deltaTime;
		float rate = 1f / framesPerSecond;
		while (_delta >= rate)
		{
			_delta -= rate;
			if (_index + 1 >= _names.Count)
			{
				if (!loop)
				{
					_playing = false;
					return;
				}
				_index = -1;
			}
			SetFrame(_index + 1);
		}
	}
}
