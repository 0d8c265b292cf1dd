/*
 * Counts down a time limit for the current blocking and reports failure when it runs out. Init
 * sets the time, and the countdown runs only between a CurrentBlockingStarted and a
 * BlockingFinished message. It pauses while the bullet camera is active. Each tick updates the HUD
 * timer panel when one exists, and once the time drops below zero the timer sends BlockingFinished
 * and then BlockingFailed.
 */
using UnityEngine;

public class MissionTimer : MonoBehaviour
{
    private bool _playerFinishedTranslation = false;

    private float _activationTime;
    private float _triggerAfterSecondsWithBonus;
    private float _timerFlashingSeconds;

    void Awake()
    {
        GameMessenger.Subscribe(GameMessenger.Messages.BlockingFinished, this);
        GameMessenger.Subscribe(GameMessenger.Messages.CurrentBlockingStarted, this);
        
    }

    void OnDestroy()
    {
        GameMessenger.Unsubscribe(GameMessenger.Messages.BlockingFinished, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.CurrentBlockingStarted, this);
    }

    public void Init(float time)
    {
        _activationTime = time;
        // Keeps the full starting time, which is passed to SetTime as the total beside the
        // remaining time.
        _triggerAfterSecondsWithBonus = time;

        _playerFinishedTranslation = false;
    }

    void Update()
    {
        if (CameraRoot.BulletCameraInAction || _playerFinishedTranslation == false)
            return;

        // Uses scaled delta time, so slowed game time also slows the countdown.
        _activationTime -= TimeManager.DeltaTimeScaled;
        var isFlashing = _activationTime <= _timerFlashingSeconds && _timerFlashingSeconds > 0.0f;

		if (HUD_Controller.Exists)
		{
			HUD_Controller.Instance.TimerPanel.SetTimerFlashing(isFlashing);
        	HUD_Controller.Instance.TimerPanel.SetTime(_activationTime, _triggerAfterSecondsWithBonus, false);
		}

        if (_activationTime < 0.0f)
        {
            // This timer subscribes to BlockingFinished itself; OnBlockingFinished then clears the
            // flag and stops the countdown until the next CurrentBlockingStarted.
            GameMessenger.Send(GameMessenger.Messages.BlockingFinished);
			GameMessenger.Send(GameMessenger.Messages.BlockingFailed);
        }
    }

    public void OnBlockingFinished()
    {
        _playerFinishedTranslation = false;
    }

    public void OnCurrentBlockingStarted()
    {
        _playerFinishedTranslation = true;
    }
}
