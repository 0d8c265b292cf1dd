/*
 * Shows a flare at an enemy warning point's world position, kept inside the screen borders, until
 * the point's untilTime passes. SetWarningPointInfo stores the info, scales the sprite and picks
 * animations by kind. UpdateScreenPos reprojects the point and hides the sprite when HUDRoot
 * rejects the viewport coordinate. IsExpired lets the owner know when to drop the marker.
 */
using UnityEngine;

public class HUD_SniperWarningPoint : HUD_SimpleView
{
    private EnemyWarningPointInfo _wpi;
    private UISprite _pntImg;
    private UIAnimationAlpha _pntAlphaAnim;
    private UIAnimationRotation _pntRotationAnim;

    /// <summary>
    /// Inspector values; Create clamps _borderX into the range 0 to 0.4 and replaces _borderY.
    /// </summary>
    public float _borderX = 0.02f;
    public float _borderY = 0.02f;
    public float _spriteScale = 4f;

    /// <summary>
    /// The sprite's scale as set in the scene, multiplied by _spriteScale whenever the flare is
    /// shown.
    /// </summary>
    private Vector2 _origScale = Vector2.zero;

    protected override void Create()
    {
        _pntImg = Utils.FindComponent<UISprite>(gameObject, "Sprite");
        _pntImg.spriteName = "OpticFlare";
        _origScale.x = _pntImg.transform.localScale.x;
        _origScale.y = _pntImg.transform.localScale.y;

        _borderX = (_borderX > 0) ? _borderX : 0;
        _borderX = (_borderX < 0.4f) ? _borderX : 0.4f;
        // The vertical border comes from the horizontal one by aspect: 0.02 on a 16:9 camera gives
        // about 0.0113.
        _borderY = _borderX / CameraRoot.UnityCamera.aspect;

        _pntAlphaAnim = Utils.FindComponent<UIAnimationAlpha>(gameObject, "Sprite");

        _pntRotationAnim = Utils.FindComponent<UIAnimationRotation>(gameObject, "Sprite");
    }

    public void SetWarningPointInfo(EnemyWarningPointInfo wpi)
    {
        if (wpi == null)
        {
            // A null info is cleared, so IsExpired returns true and UpdateScreenPos does nothing.
            _wpi = null;
            return;
        }

        _wpi = wpi;

        // Info that has already expired hides the sprite.
        if (_pntImg != null && Time.time <= _wpi.untilTime)
        {
            _pntImg.enabled = true;
            _pntImg.transform.localScale = new Vector3(_origScale.x * _spriteScale, _origScale.y * _spriteScale, 1);

            UpdateScreenPos();

            if (null != _pntAlphaAnim && null != _pntRotationAnim)
            {
                // SNIPER rotates without the alpha animation, SNIPER_LATE runs both animations,
                // and any other kind runs neither.
                if (wpi.kind == EEnemyWarningPointKind.SNIPER)
                {
                    _pntAlphaAnim.Stop();
                    _pntRotationAnim.Play();
                }
                else if (wpi.kind == EEnemyWarningPointKind.SNIPER_LATE)
                {
                    _pntAlphaAnim.Play();
                    _pntRotationAnim.Play();
                }
                else
                {
                    _pntAlphaAnim.Stop();
                    _pntRotationAnim.Stop();
                }
            }
        }
        else
        {
            _pntImg.enabled = false;
        }
    }

    public bool IsExpired()
    {
        // A point with no info counts as expired.
        if (_wpi != null)
        {
            return Time.time > _wpi.untilTime;
        }

        return true;
    }

    public void UpdateScreenPos()
    {
        if (_wpi == null || null == _pntImg)
        {
            return;
        }

        var wViewPoint = CameraRoot.UnityCamera.WorldToViewportPoint(_wpi.worldPos);

        if (HUDRoot.CheckViewportCoord(ref wViewPoint, _borderX, _borderY))
        {
            _pntImg.enabled = true;
            // Clamping uses only the horizontal border.
            HUDRoot.ClampByViewport(ref wViewPoint, _borderX);

            var position = UICamera.mainCamera.ViewportToWorldPoint(wViewPoint);
            transform.position = position;
        }
        else
        {
            _pntImg.enabled = false;
        }
    }
}
