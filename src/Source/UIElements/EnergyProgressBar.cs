/*
 * Drives an energy bar whose fill, end marker and colours follow a 0 to 1 progress value. The
 * label shows a countdown to the next energy, or a prompt to add energy when the level is low.
 * Awake fills any references left unset in the inspector by looking up child paths, and records
 * the default colours. The progressValue setter decides whether energy is low and calls
 * UpdateState to redraw. Update refreshes the label text every frame, and a click opens the energy
 * popup.
 */
using Zenmetor.Localization;
using System.Text;
using UnityEngine;

public class EnergyProgressBar : MonoBehaviour
{
	public UISprite bar;

	public UITexture end;

	public UITexture glow;

	public UISprite plusGlow;

	public UILabel label;

	public UIBaseButton button;

	public Color lowEnergyBarColor = Color.red;

	public Color lowEnergyEndColor = Color.magenta;

	/// <summary>
	/// Energy counts as low when the clamped progress is at or below this value.
	/// </summary>
	public float lowEnergyThreshold;

	private Color _defaultBarColor;

	private Color _defaultGlowColor;

	private Color _defaultEndColor;

	private bool _isEnergyLow;

	private StringBuilder _stringBuilder;

	private float _progressValue;

	protected virtual void Awake()
	{
		if (bar == null)
		{
			Util.GetComponent(this, ref bar, "Bar");
		}
		if (end == null)
		{
			Util.GetComponent(this, ref end, "End");
		}
		if (glow == null)
		{
			Util.GetComponent(this, ref glow, "Glow");
		}
		if (plusGlow == null)
		{
			Util.GetComponent(this, ref plusGlow, "Plus/Glow");
		}
		if (label == null)
		{
			Util.GetComponent(this, ref label, "Label");
		}
		if (button == null)
		{
			Util.GetComponent(this, ref button, "Button");
		}
		// The default colours are captured before any low-energy tint is applied, so UpdateState
		// can restore them later.
		_defaultBarColor = bar.color;
		_defaultEndColor = end.color;
		_defaultGlowColor = glow.color;
		plusGlow.gameObject.SetActive(false);
		_stringBuilder = new StringBuilder();
		button.onClick += HandleOnClick;
	}

	public float progressValue
	{
		get
		{
			return _progressValue;
		}
		set
		{
			float clampedValue = Mathf.Clamp01(value);
			// Changes no larger than float.Epsilon are ignored, so setting the same value each
			// frame does not repeat the redraw.
			if (Mathf.Abs(clampedValue - _progressValue) > float.Epsilon)
			{
				_isEnergyLow = (clampedValue <= lowEnergyThreshold);
				_progressValue = clampedValue;
				UpdateState();
			}
		}
	}

	protected virtual void Update()
	{
		// The early return skips the visibility toggle below, so the prompt stays visible even
		// when the bar is full.
		if (_isEnergyLow)
		{
			label.text = Strings.GetString("ADD ENERGY");
			return;
		}
		label.gameObject.SetActive(_progressValue < 1f);
		ServerTimer timer = MainSingleton.EnergyManager.Timer;
		if (timer != null)
		{
			System.TimeSpan restTime = timer.RestTime;
			// The one builder is cleared and reused, so a new builder is not created every frame.
			_stringBuilder.Length = 0;
			_stringBuilder.Append(Strings.GetString("MORE IN"));
			_stringBuilder.Append(" ");
			// Under an hour, the label shows minutes and seconds. Otherwise it adds whole hours
			// floored from TotalHours, so 1.5 h shows as 1.
			if (restTime.TotalHours < 1.0)
			{
				_stringBuilder.Append(Strings.GetStringFormat("{0}:{1}", restTime.Minutes, Util.GetNumberWithZero(restTime.Seconds)));
			}
			else
			{
				_stringBuilder.Append(Strings.GetStringFormat("{0}:{1}:{2}", Mathf.FloorToInt((float)restTime.TotalHours), Util.GetNumberWithZero(restTime.Minutes), Util.GetNumberWithZero(restTime.Seconds)));
			}
			label.text = _stringBuilder.ToString();
		}
	}

	protected virtual void UpdateState()
	{
		bar.fillAmount = _progressValue;
		if (bar.fillDirection == UISprite.FillDirection.Horizontal)
		{
			// The end marker is moved along the bar in proportion to progress. For example, a
			// width of 200 at progress 0.25 puts it 50 units right of the bar's origin.
			end.cachedTransform.localPosition = bar.cachedTransform.localPosition + Vector3.right * UIUtil.GetWidth(bar) * _progressValue;
		}
		if (bar.fillDirection == UISprite.FillDirection.Vertical)
		{
			end.cachedTransform.localPosition = bar.cachedTransform.localPosition + Vector3.up * UIUtil.GetHeight(bar) * _progressValue;
		}
		plusGlow.gameObject.SetActive(_isEnergyLow);
		if (_isEnergyLow)
		{
			glow.color = lowEnergyBarColor;
			bar.color = lowEnergyBarColor;
			end.color = lowEnergyEndColor;
		}
		else
		{
			glow.color = _defaultGlowColor;
			bar.color = _defaultBarColor;
			end.color = _defaultEndColor;
		}
		// At exactly full progress, the end marker is made transparent rather than deactivated.
		if (_progressValue == 1f)
		{
			end.alpha = 0f;
		}
		else
		{
			end.alpha = 1f;
		}
	}

	private void HandleOnClick()
	{
		EnergyStatesPopup energyStatesPopup = EnergyStatesPopup.Open();
		energyStatesPopup.Init(Strings.GetString("DO YOU NEED MORE ENERGY?"));
	}
}
