/*
 * Boot-screen overlay that fades a background and progress bar, shows a message label and reports
 * taps. EnableBackground starts a coroutine that drives BackgroundTransparency, which sets the
 * background alpha and copies the background color to the progress bar. Update keeps the
 * background centered and scaled to the screen and calls the registered tap delegate.
 */
using System.Collections;
using UnityEngine;



public class BootUI : SingletonMonoBehaviour<BootUI> {
    public delegate void TapDelegate();

    public GUITexture Background;

    public GUITexture ProgressBar;

    public UILabel Message;

    private int _initialMessageFontSize;

    private int _touchesCount = 0;

    private TapDelegate _tapDelegate = null;

    private float BackgroundTransparency {
        get {
            if (Background != null) {
                return Background.color.a;
            }
            return 1;
        }
        set {
            if (Background != null) {
                var color = Background.color;
                color.a = Mathf.Clamp01(value);
                Background.color = color;

                if (ProgressBar != null) {
                    ProgressBar.color = color;
                }
            }
        }
    }

    public void EnableBackground(bool enable, float fadeTime) {
        // Stopping coroutines first keeps two fades from writing alpha at once; the new fade
        // starts from 0 or 1, not from the current alpha.
        StopAllCoroutines();
        if (enable) {
            StartCoroutine(DoFadeBackground(0f, 1f, fadeTime));
        }
        else {
            StartCoroutine(DoFadeBackground(1f, 0f, fadeTime));
        }
    }

    private IEnumerator DoFadeBackground(float fromAlpha, float toAlpha, float time) {
        // A zero fade time jumps straight to the target, which also avoids dividing by zero below.
        if (Mathf.Approximately(time, 0f)) {
            BackgroundTransparency = toAlpha;
            yield break;
        }
        var startTime = Time.time;
        while (Time.time < startTime + time) {
            BackgroundTransparency = Mathf.Lerp(fromAlpha, toAlpha, (Time.time - startTime) / time);

            yield return null;
        }
        BackgroundTransparency = toAlpha;
    }

    public void Update() {
        if (Background != null) {
            // Size scales with the screen: a 1536x1024 screen gives 2048 by about 683 pixels,
            // centered by the negative half offsets.
            var needWidth = 1024f * Screen.width / 768f;
            var needHeight = 512f * Screen.height / 768f;
            Background.pixelInset = new Rect(-needWidth / 2f, -needHeight / 2f, needWidth, needHeight);
        }
        // A tap fires when a finger lifts (fewer touches than last frame) or the left mouse button
        // is released.
        if (Input.touchCount < _touchesCount || Input.GetMouseButtonUp(0)) {
            if (_tapDelegate != null) {
                _tapDelegate();
            }
        }
        _touchesCount = Input.touchCount;
    }

    public void ShowMessage(string message) {
        if (Message != null) {
            Message.enabled = true;
            Message.text = message;
        }
    }

    public void HideMessage() {
        if (Message != null) {
            Message.enabled = false;
        }
    }

    public void SetProgressBar(float progress) {
        progress = Mathf.Clamp01(progress);
        if (ProgressBar != null) {
            var pixelInset = ProgressBar.pixelInset;
            // Full progress covers half the screen width.
            pixelInset.width = progress * Screen.width / 2f;
            ProgressBar.pixelInset = pixelInset;
        }
    }

    public void SetTapDelegate(TapDelegate tapDelegate) {
        _tapDelegate = tapDelegate;
    }

}
