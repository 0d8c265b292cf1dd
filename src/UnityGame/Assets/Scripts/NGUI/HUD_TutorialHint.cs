/*
 * Shows a tutorial hint box with a title and message text in one of three ways: at a fixed local
 * height, for a limited real-time duration, or attached beside a scene transform at an angle.
 * ShowMessage sets the text, the blink tween and which background frame to use. SetBackgroundSize
 * then sizes that frame and stores its half-extent in _size. Each frame, Update uses _size and
 * _angle to place the box next to the tracked transform, and counts _time down while
 * _needCheckTime is set. HideMessage hides the element and stops the countdown. ShowMessage relies
 * on the labels, sprites and tween that Create looks up.
 */
using System;
using UnityEngine;

public class HUD_TutorialHint : HUD_Text
{
	public Vector3 target;

	/// <summary>
	/// Half of the frame's world-space size, set by SetBackgroundSize; AddAngle pushes the box out
	/// by it so its edge, not its centre, meets the anchor point.
	/// </summary>
	private Vector3 _size;

	private float _time;

	private bool _needCheckTime;

	private UISprite _frame;

	private UISprite _frameTransparent;

	private UISprite _frameBlack;

	private Transform _baseTransform;

	private BoxCollider _baseBoxCollider;

	private float _angle;

	private TweenAlpha _textTween;

	protected UILabel _title;

	/// <summary>
	/// -1 means there is no earlier timestamp yet, so the first countdown step after it subtracts
	/// nothing.
	/// </summary>
	private float _lastTime = -1f;

	public float heightBorderForText = 100f;

	public float widthBorderForText = 100f;

	public float defaultY = 350f;

	public float additionalOffset = 3f;

	/// <summary>
	/// Distance from the anchor along the angle direction; the anchored ShowMessage replaces it
	/// with the caller's offset.
	/// </summary>
	private float _offset = 0.5f;

	protected override void Create()
	{
		base.Create();
		Util.GetComponent<UILabel>(this, ref this._text, "text");
		Util.GetComponent<UILabel>(this, ref this._title, "Title");
		Util.GetComponent<UISprite>(this, ref this._frameTransparent, "BackTransparent");
		Util.GetComponent<UISprite>(this, ref this._frameBlack, "BackBlack");
		// The text fades 0→1 and back over 1 second in a ping-pong loop; ignoring time scale keeps
		// the blink running while the game is paused.
		this._textTween = TweenAlpha.Begin(this._text.gameObject, 1f, 1f);
		this._textTween.from = 0f;
		this._textTween.to = 1f;
		this._textTween.style = UITweener.Style.PingPong;
		this._textTween.ignoreTimeScale = true;
	}

	/// <summary>
	/// Moves the position by the half-size on the side the anchor offset points to. The angle
	/// ranges overlap, so diagonal angles shift on both axes. For example, 45 shifts up and left, 0
	/// shifts only up, and 90 shifts only left.
	/// </summary>
	private void AddAngle(ref Vector3 newPosition)
	{
		if (Util.InRange(this._angle, 100f, 260f))
		{
			newPosition += Vector3.down * this._size.y;
		}
		if (Util.InRange(this._angle, -1f, 80f) || Util.InRange(this._angle, 280f, 361f))
		{
			newPosition += Vector3.up * this._size.y;
		}
		if (Util.InRange(this._angle, 10f, 170f))
		{
			newPosition += Vector3.left * this._size.x;
		}
		if (Util.InRange(this._angle, 190f, 350f))
		{
			newPosition += Vector3.right * this._size.x;
		}
	}

	private void Update()
	{
		if (this._baseTransform)
		{
			float distance = this._offset + this.additionalOffset;
			// The anchor is the box collider's world-space centre when one exists, otherwise the
			// transform position. The offset is rotated about Z by _angle; with _angle 0 and
			// distance 0.5+3, the box sits 3.5 units straight above the anchor.
			Vector3 newPosition = ((!this._baseBoxCollider) ? this._baseTransform.position : this._baseBoxCollider.transform.TransformPoint(this._baseBoxCollider.center)) + Quaternion.Euler(0f, 0f, this._angle) * (Vector3.up * distance);
			this.AddAngle(ref newPosition);
			// Keeps the hint's own depth instead of taking the anchor's z.
			newPosition.z = base.transform.position.z;
			base.transform.position = newPosition;
		}
		if (!this._needCheckTime)
		{
			return;
		}
		float elapsed = 0f;
		if (this._lastTime != -1f)
		{
			// Uses real time, so a timed hint still expires while the game is paused.
			elapsed = Time.realtimeSinceStartup - this._lastTime;
		}
		this._lastTime = Time.realtimeSinceStartup;
		this._time -= elapsed;
		if (this._time < 0f)
		{
			this.HideMessage();
		}
	}

	/// <summary>
	/// Base overload: clears the anchor and the timer, places the box at defaultY + yOffset, and
	/// uses the transparent frame during gameplay or the black frame outside it. SetBackgroundSize
	/// must come after SetText and after _frame is chosen.
	/// </summary>
	public void ShowMessage(string message, string title, bool blink, float yOffset)
	{
		base.transform.localPosition = new Vector3(0f, this.defaultY + yOffset, base.transform.localPosition.z);
		this._needCheckTime = false;
		this._baseTransform = null;
		this._angle = 0f;
		this.SetText(message);
		this._title.text = title;
		this._textTween.enabled = blink;
		this._textTween.alpha = 1f;
		base.Visibility = EHUDElementState.Active;
		this._frameTransparent.gameObject.SetActive(LevelRoot.IsGameplayStarted);
		this._frameBlack.gameObject.SetActive(!LevelRoot.IsGameplayStarted);
		this._frame = ((!LevelRoot.IsGameplayStarted) ? this._frameBlack : this._frameTransparent);
		this.SetBackgroundSize();
	}

	public void ShowMessage(string message, string title, float time, bool blink)
	{
		this.ShowMessage(message, title, blink, 0f);
		// Starting the clock here makes the first Update count elapsed time from this call.
		this._lastTime = Time.realtimeSinceStartup;
		this._time = time;
		this._needCheckTime = true;
	}

	public void ShowMessage(Transform tr, string message, string title, float angle, float offset, bool blink)
	{
		this.ShowMessage(message, title, blink, 0f);
		this._baseTransform = tr;
		if (this._baseTransform)
		{
			this._baseBoxCollider = this._baseTransform.GetComponent<BoxCollider>();
		}
		// The angle is reduced modulo 360, so 450 becomes 90.
		this._angle = angle % 360f;
		this._offset = offset;
		// Positions the box immediately rather than waiting for the next frame.
		this.Update();
	}

	public void HideMessage()
	{
		base.Visibility = EHUDElementState.Hidden;
		this._needCheckTime = false;
	}

	/// <summary>
	/// For single-line text, the width is the printed width plus widthBorderForText; for wrapped
	/// text, it is the label's lineWidth. The height is the scaled label height plus
	/// heightBorderForText. The frame is hidden when the text is empty, and the title is moved to
	/// the frame's top edge.
	/// </summary>
	private void SetBackgroundSize()
	{
		Vector3 textSize = Vector3.Scale(this._text.relativeSize, this._text.transform.localScale);
		// Colour codes are stripped so that markup does not widen the frame.
		Vector2 printedSize = Vector2.Scale(this._text.font.CalculatePrintedSize(Utils.RemoveColors(this._text.text), false, UIFont.SymbolStyle.Uncolored), (Vector2)this._text.transform.localScale);
		UIUtil.SetSize(this._frame, (!this._text.processedText.Contains("\n")) ? (printedSize.x + this.widthBorderForText) : this._text.lineWidth, textSize.y + this.heightBorderForText);
		this._frame.gameObject.SetActive(!string.IsNullOrEmpty(this._text.text));
		this._size = this._frame.cachedTransform.localToWorldMatrix.MultiplyVector(this._frame.relativeSize) / 2f;
		Vector3 position = this._title.transform.position;
		position.y = base.transform.position.y + this._size.y;
		this._title.transform.position = position;
	}
}
