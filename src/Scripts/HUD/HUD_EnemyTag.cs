/*
 * Displays a tag over an enemy: an image with an optional timed fill animation, an optional
 * backing sprite, and a text label. SetTagInfo keeps its own copy of the info and reapplies the
 * visuals only when the incoming info differs from that copy. SetPosition projects a world point
 * through the game camera into UI camera space and hides the panel when the result's z is not
 * positive. SetSelected toggles visibility through panel alpha, or by activating the object when
 * no panel was found.
 */
using UnityEngine;

public class HUD_EnemyTag : HUD_SimpleView
{
    private UILabel _enemyTagText;
    private UISprite _enemyTagImg;
    private UISprite _enemyTagBack;
    private UISpriteAnimationFillCustom _enemyTagAnim;

    private Vector3 _worldPositionlast;
    private bool _selected;

    /// <summary>
    /// Holds a copy rather than the caller's instance, so Equals compares against the values last
    /// applied.
    /// </summary>
    private EnemyTaggingInfo _tagInfo = new EnemyTaggingInfo();

    private UIAnimation _animation;

    protected override void Create()
    {
        _panel = GetComponent<UIPanel>();

        _enemyTagBack = Utils.FindComponent<UISprite>(gameObject, "Back");

        _enemyTagImg = Utils.FindComponent<UISprite>(gameObject, "Sprite");

        _enemyTagAnim = Utils.FindComponent<UISpriteAnimationFillCustom>(gameObject, "Sprite");

        _enemyTagText = Utils.FindComponent<UILabel>(gameObject, "Label");

        SetSelected(false);
    }

    public void SetTagInfo(EnemyTaggingInfo tagInfo)
    {
        if (_tagInfo.Equals(tagInfo))
        {
            return;
        }

        _tagInfo.Copy(tagInfo);

        // Each visual below is updated only when its components were found and tagInfo is not
        // null.
        if (_enemyTagText != null && tagInfo != null)
        {
            _enemyTagText.text = tagInfo.text;
        }

        if (_enemyTagImg != null && tagInfo != null && _enemyTagAnim != null)
        {
            _enemyTagImg.spriteName = tagInfo.image;

            // A zero or negative timeout shows a full, static image with no back.
            if (tagInfo.timeout <= 0f)
            {
                _enemyTagAnim.enabled = false;
                _enemyTagAnim.SetSpeed(0f);
                _enemyTagAnim.SetFillAmount(1f);
                _enemyTagBack.enabled = false;
            }
            else
            {
                // Speed is the reciprocal of the timeout: a 4 second timeout gives a speed of
                // 0.25.
                _enemyTagAnim.SetSpeed(1f / tagInfo.timeout);
                _enemyTagAnim.enabled = true;

                // The back is shown only when backAlpha is not approximately zero, and it takes
                // the same scale as the image.
                if (Mathf.Approximately(tagInfo.backAlpha, 0f))
                {
                    _enemyTagBack.enabled = false;
                }
                else
                {
                    _enemyTagBack.enabled = true;
                    _enemyTagBack.alpha = tagInfo.backAlpha;
                    _enemyTagBack.spriteName = tagInfo.back;

                    Util.SetScale(_enemyTagBack.transform,
                        tagInfo.scaleX,
                        tagInfo.scaleY,
                        1f);
                }
            }

            Util.SetScale(_enemyTagImg.transform,
                tagInfo.scaleX,
                tagInfo.scaleY,
                1f);
        }
    }

    public void ResetAnim()
    {
        if (_enemyTagAnim == null)
        {
            return;
        }

        _enemyTagAnim.Reset();
    }

    public void SetPosition(Vector3 worldPosition, float barUp, float taggingUp)
    {
        // barUp lifts the anchor point in world units before projection.
        var _nextWorldPos = CameraRoot.UnityCamera.WorldToViewportPoint(worldPosition + Vector3.up * barUp);

        // Skips all work when the viewport point is unchanged since the last call.
        if (_worldPositionlast == _nextWorldPos)
        {
            return;
        }

        _worldPositionlast = _nextWorldPos;

        transform.position = UICamera.mainCamera.ViewportToWorldPoint(_nextWorldPos);

        // Only a converted position with positive z gets the taggingUp offset and a fixed local z
        // of -10; any other position hides the panel.
        if (transform.position.z > 0f)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + taggingUp, -10f);
            _panel.enabled = true;
        }
        else
        {
            _panel.enabled = false;
        }
    }

    public void SetSelected(bool selected)
    {
        if (_selected != selected)
        {
            if (selected)
            {
                // The "fadeout" animation starts only on a change from false to true, while the
                // alpha below is set on every call.
                _animation = UIAnimationUtil.GetUIAnimationsById(_panel, "fadeout");
                _animation.Play();
            }
        }
        if (_panel != null)
        {
            _panel.alpha = (selected) ? 1f : 0f;
        }
        else
        {
            gameObject.SetActive(selected);
        }
        _selected = selected;
    }

    public bool GetSelected()
    {
        return _selected;
    }
}
