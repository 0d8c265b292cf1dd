using UnityEngine;

// A row of dots, one per page, the current one highlighted: the dots are the children named "Dot", made from the first.
public class UIDotsIndicator : MonoBehaviour
{
	public float spacing = 40f;
	public Color currentColor = Color.white;
	public Color otherColor = new Color(1f, 1f, 1f, 0.3f);

	private int _dotsCount;
	private int _currentDot;

	public int dotsCount
	{
		get { return _dotsCount; }
		set
		{
			_dotsCount = Mathf.Max(0, value);
			UpdateDots();
		}
	}

	public int currentDot
	{
		get { return _currentDot; }
		set
		{
			_currentDot = value;
			UpdateDots();
		}
	}

	void UpdateDots()
	{
		if (transform.childCount == 0)
			return;
		Transform first = transform.GetChild(0);
		while (transform.childCount < _dotsCount)
		{
			GameObject dot = (GameObject)Instantiate(first.gameObject);
			dot.name = first.name;
			dot.transform.SetParent(transform, false);
		}
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform dot = transform.GetChild(i);
			dot.gameObject.SetActive(i < _dotsCount);
			dot.localPosition = new Vector3((i - (_dotsCount - 1) * 0.5f) * spacing, 0f, 0f);
			UIWidget widget = dot.GetComponent<UIWidget>();
			if (widget != null)
				widget.color = i == _currentDot ? currentColor : otherColor;
		}
	}
}
