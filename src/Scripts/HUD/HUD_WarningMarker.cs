/*
 * Shows a marker icon chosen by warning type and moves it through hidden, shown and alert states
 * by comparing the marker's current time with its total and glow times. The glow texture pulses
 * through an alpha animation only in the alert state. Visual changes are applied only on the frame
 * the state changes.
 */
using System;
using UnityEngine;

public class HUD_WarningMarker : HUD_TextureSimpleView
{
    private VantagePoint.WarningMarker _warningMarker;

    protected UITexture _glow;

    /// <summary>
    /// Indexed by the marker's _type cast to int, so every type value must be a valid index into
    /// this array.
    /// </summary>
    public Texture[] Textures = new Texture[3];

    private UIAnimationAlpha _glowAnimation;

    protected override void Create()
    {
        base.Create();

        _sprite = Utils.FindComponent<UITexture>(transform, "sprite", true);
        _glow = Utils.FindComponent<UITexture>(transform, "glow", true);
        _glow.alpha = 0f;

        _glowAnimation = Utils.FindComponent<UIAnimationAlpha>(transform, "glow", true);
        // The animation drives the glow texture's alpha.
        _glowAnimation.AddWidget(_glow);
    }

    public Vector2 GetSize()
    {
        var size = Vector2.zero;

        // Each axis takes the larger of the glow and sprite scales.
        size.x = Mathf.Max(_glow.cachedTransform.localScale.x, _sprite.cachedTransform.localScale.x);
        size.y = Mathf.Max(_glow.cachedTransform.localScale.y, _sprite.cachedTransform.localScale.y);

        return size;
    }

    public void SetWarningMarker(VantagePoint.WarningMarker warningMarker)
    {
        // Passing the same marker again keeps the current state and glow.
        if (_warningMarker == warningMarker)
        {
            return;
        }

        _warningMarker = warningMarker;

        if (_warningMarker == null)
        {
            _sprite.mainTexture.name = String.Empty;
        }
        else
        {
            _glow.alpha = 0f;
            // Resetting the state makes the next Update apply visuals.
            _state = StateWarning.None;
            _sprite.mainTexture = Textures[(int)_warningMarker._type];
        }
    }

    private enum StateWarning
    {
        None,
        Hide,
        Show,
        Alert
    }

    private StateWarning _state = StateWarning.None;

    private void Update()
    {
        if (_warningMarker == null)
        {
            return;
        }

        bool up = false;
        // A current time below zero or beyond _time hides the marker.
        if (_warningMarker._currentTime < 0 || _warningMarker._currentTime > _warningMarker._time)
        {
            if (_state != StateWarning.Hide)
            {
                _state = StateWarning.Hide;
                up = true;
            }
        }
        else if (_warningMarker._currentTime < _warningMarker._time - _warningMarker._timeGlow && _state != StateWarning.Show)
        {
            _state = StateWarning.Show;
            up = true;
        }
        else
        {
            // With a _time of 10 and a _timeGlow of 3, times below 7 show the marker and times
            // above 7, up to 10, raise the alert; at exactly 7 the state does not change.
            if (_warningMarker._currentTime > _warningMarker._time - _warningMarker._timeGlow && _state != StateWarning.Alert)
            {
                _state = StateWarning.Alert;
                up = true;
            }
        }

        // up is true only on the frame the state changed.
        if (up)
        {
            switch (_state)
            {
                case StateWarning.Hide:
                    _sprite.alpha = 0f;
                    _glow.alpha = 0f;
                    if (_glowAnimation.isPlaying)
                    {
                        _glowAnimation.Stop();
                    }

                    break;

                case StateWarning.Show:
                    _sprite.alpha = 1f;
                    _glow.alpha = 0f;
                    if (_glowAnimation.isPlaying)
                    {
                        _glowAnimation.Stop();
                    }

                    break;

                case StateWarning.Alert:
                    _sprite.alpha = 1f;
                    _glow.alpha = 1f;
                    if (!_glowAnimation.isPlaying)
                    {
                        _glowAnimation.Play();
                    }

                    break;
            }
        }
    }
}
