/*
 * Base tap-to-close story window. Awake finds the input-block button and the info label, wires the
 * button to OnPress, and starts a looping "Touch to continue" fade. A press (but not a release)
 * stops the window's coroutines, closes the window and raises onClosed. Subclasses override Awake
 * and OnPress and call the base versions.
 */
using System;
using UnityEngine;
using Zenmetor.Localization;

public class StorylineWindow : NUIWindow
{
    public Action onClosed;

    private TweenAlpha _infoLabelTween;
    private UILabel _infoLabel;
    private UIBaseButton _inputBlockButton;

    protected virtual void Awake()
    {

        _inputBlockButton = transform.Find("ProgressCenter/InputBlock").GetComponent<UIBaseButton>();
        _inputBlockButton.onPress += OnPress;

        _infoLabel = transform.Find("ProgressCenter/InfoLabel").GetComponent<UILabel>();
        _infoLabel.text = Strings.GetString("Touch to continue");
        _infoLabelTween = TweenAlpha.Begin(_infoLabel.gameObject, 1.0f, 1.0f);
        _infoLabelTween.from = 0;
        _infoLabelTween.to = 1;
        _infoLabelTween.style = UITweener.Style.PingPong;
        _infoLabelTween.ignoreTimeScale = true;
        _infoLabelTween.enabled = true;
    }

    protected virtual void OnPress(bool isPressed)
    {
        if(!isPressed)
            return;

        // Coroutines are stopped before closing so that subclass animations do not keep running on
        // a closed window.
        StopAllCoroutines();
        Close();

        if (onClosed != null) onClosed();
    }

	public virtual void onClick()
	{
		OnPress(true);
	}
}
