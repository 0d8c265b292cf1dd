/*
 * Extends a progress bar with a coloured segment that shows the difference between the base
 * progressValue and alternativeProgressValue. A plus segment is drawn when the alternative value
 * is higher, and a minus segment when it is lower.
 */
using UnityEngine;

public class StatsProgressBar : UIProgressBarWithBack
{
	public Vector3 arrowOffset = Vector3.zero;

	private const float minBarWidth = 19f;

	private UISprite _barPlus;

	private UISprite _barMinus;

	private float _alternativeProgressValue;

	public float alternativeProgressValue
	{
		get
		{
			return _alternativeProgressValue;
		}
		set
		{
			_alternativeProgressValue = Mathf.Clamp01(value);
			UpdateState();
		}
	}

	protected override void Awake()
	{
		// UpdateState reads both of these sprites, so they must be assigned before any call to it.
		Util.GetComponent(this, ref _barPlus, "BarPlus");
		Util.GetComponent(this, ref _barMinus, "BarMinus");
		base.Awake();
	}

	protected override void UpdateState()
	{
		base.UpdateState();
		float barWidth = GetBarWidth();
		bool isBarVisible = barWidth > minBarWidth;
		bar.gameObject.SetActive(isBarVisible);
		// A drop is shown only if it spans at least minBarWidth units. For example, with
		// barMaxWidth 200 the threshold is -0.095, so a delta of -0.05 shows no minus segment.
		float minusThreshold = -19f / barMaxWidth;
		float plusThreshold = 0.001f;
		float delta = alternativeProgressValue - progressValue;
		if (delta > plusThreshold)
		{
			// For example, barMaxWidth 200 and a delta of 0.1 give max(19, 20) = 20. Adding 0.5
			// makes the segment overlap the main bar by half a unit.
			float value = Mathf.Max(minBarWidth, barMaxWidth * delta);
			UIUtil.SetWidth(_barPlus, value + 0.5f);
			_barPlus.cachedTransform.localPosition = bar.cachedTransform.localPosition + new Vector3(barWidth - 0.5f, 0f, 0f);
		}
		else if (delta <= minusThreshold)
		{
			float value2 = Mathf.Max(minBarWidth, barMaxWidth * (0f - delta));
			UIUtil.SetWidth(_barMinus, value2);
			_barMinus.cachedTransform.localPosition = bar.cachedTransform.localPosition + new Vector3(barWidth, 0f, 0f);
		}
		_barPlus.gameObject.SetActive(delta >= plusThreshold);
		_barMinus.gameObject.SetActive(delta <= minusThreshold);
	}
}
