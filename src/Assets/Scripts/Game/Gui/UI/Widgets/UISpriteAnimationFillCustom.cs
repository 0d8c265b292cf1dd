using UnityEngine;

// Empties the fill of its sprite at a speed (fill per second), from full.
public class UISpriteAnimationFillCustom : MonoBehaviour
{
	private UISprite _sprite;
	private float _speed;
	private float _fill = 1f;

	public void SetSpeed(float speed)
	{
		_speed = speed;
	}

	public void SetFillAmount(float fill)
	{
		_fill = Mathf.Clamp01(fill);
		if (Sprite != null)
			Sprite.fillAmount = _fill;
	}

	public void Reset()
	{
		SetFillAmount(1f);
	}

	UISprite Sprite
	{
		get
		{
			if (_sprite == null)
				_sprite = GetComponent<UISprite>();
			return _sprite;
		}
	}

	void Update()
	{
		if (_speed <= 0f || _fill <= 0f)
			return;
		SetFillAmount(_fill - _speed * Time.deltaTime);
	}
}
