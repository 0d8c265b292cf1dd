using System.Collections.Generic;
using UnityEngine;

// Скрипт центрирует пробные виджеты относительно transform данного объекта

public class UIAutoCentering : MonoBehaviour
{
	public bool RunOnce = false;
	/// <summary>
	/// Only active widgets count. A sprite's width is its localScale.x, a label's width is its text
	/// size, and any other widget counts as zero width.
	/// </summary>
	public List<UIWidget> _widgets = new List<UIWidget>();
	public Vector3 offset; // задается в инспекторе
	private Vector3 _appliedOffset;

	void Awake()
	{
	}

	void Update()
	{
		// Апдейт - т.к. матчеру ничего передать нельзя - нельзя там конструировать все необходимые объекты(там ж нельзя даже задать начальную инициализацию компонентов)
		// Awake() тоже нельзя юзать - т.к. объекь не проинициализирован

		// НЕОБХОДИМО уже при проинициализированном объекте вызывать скрипт, а далее уничтожать его(можно RunOnce/прогон 2-3 раза нужное кол-во виджетов)
		if (_widgets.Count > 0)
		{
			float minX = float.MaxValue;
			float maxX = float.MinValue;

			foreach (var widget in _widgets)
			{
				if (widget.gameObject.activeSelf)
				{
					float width = 0f;

					if (widget is UISprite)
                        width = widget.transform.localScale.x;
                    else if (widget is UILabel)
                        width = UIUtil.GetTextSize(widget as UILabel).x;

					float pos = widget.transform.localPosition.x;

					// Left pivots span pos to pos+width, right pivots span pos-width to pos, and
					// centred pivots extend half the width each way.
					switch (widget.pivot)
					{
						case UIWidget.Pivot.TopLeft:
						case UIWidget.Pivot.Left:
						case UIWidget.Pivot.BottomLeft:
							minX = minX < pos ? minX : pos;
							maxX = maxX > (pos + width) ? maxX : (pos + width);
							break;

						case UIWidget.Pivot.TopRight:
						case UIWidget.Pivot.Right:
						case UIWidget.Pivot.BottomRight:
							minX = minX < (pos - width) ? minX : pos - width;
							maxX = maxX > pos ? maxX : pos;
							break;

						case UIWidget.Pivot.Top:
						case UIWidget.Pivot.Center:
						case UIWidget.Pivot.Bottom:
							minX = minX < (pos - width / 2) ? minX : pos - width / 2;
							maxX = maxX > (pos + width / 2) ? maxX : pos + width / 2;
							break;
					}
				}
			}

			float fullWidth = maxX - minX;
			float midX = minX + fullWidth / 2f;
			// Widgets spanning -50..150 give midX 50. With this transform at x 0, each widget
			// moves 50 left, to -100..100.
			float shiftX = midX - transform.localPosition.x;
			
			foreach (var widget in _widgets)
			{
				if (widget.gameObject.activeSelf)
				{
					// offset.y and offset.z are applied only once, since _appliedOffset remembers
					// them. offset.x is kept because centring is recomputed each frame: on the
					// next frame the shift and offset.x cancel.
					widget.transform.localPosition -= shiftX * Vector3.right + offset - _appliedOffset;
				}
			}
			_appliedOffset = new Vector3(0f, offset.y, offset.z);
		}

		// With RunOnce, the component removes itself after its first Update.
		if (RunOnce)
			GameObject.Destroy(this);
	}
}
