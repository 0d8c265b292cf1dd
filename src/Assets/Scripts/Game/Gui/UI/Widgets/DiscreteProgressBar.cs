using UnityEngine;

// A progress bar made of segments: the children of "Segments" light up (are active) in order as the progress grows;
// without segments, the sprite "Bar" is filled.
public class DiscreteProgressBar : MonoBehaviour
{
	private float _progressValue;

	public float progressValue
	{
		get { return _progressValue; }
		set
		{
			_progressValue = Mathf.Clamp01(value);
			UpdateState();
		}
	}

	// How many segments are lit.
	public int litSegments
	{
		get
		{
			Transform segments = transform.Find("Segments");
			return segments == null ? 0 : Mathf.FloorToInt(_progressValue * segments.childCount + 0.0001f);
		}
	}

	void Awake()
	{
		UpdateState();
	}

	void UpdateState()
	{
		Transform segments = transform.Find("Segments");
		if (segments != null)
		{
			int lit = litSegments;
			for (int i = 0; i < segments.childCount; i++)
				segments.GetChild(i).gameObject.SetActive(i < lit);
		}
		Transform bar = transform.Find("Bar");
		if (bar != null)
		{
			UISprite sprite = bar.GetComponent<UISprite>();
			if (sprite != null)
				sprite.fillAmount = _progressValue;
		}
	}
}
