/*
 * Counts down a level timer whose length is extended by the player's suit timer bonus, and
 * optionally drives the HUD timer panel. Activate loads the full duration into _activationTime,
 * and Process subtracts scaled frame time from it. The countdown pauses while the bullet camera
 * runs and between the ChangeBlocking and CurrentBlockingSwitched messages it subscribes to in
 * Awake.
 */
using System;

/// <summary>
/// Represents as timer that stops counting when countdown is no longer active (i.e., the blocking is switched)
/// </summary>
public class SampleANode_Timer : ANode_Base
{
    public TimerShowType ShowType;
    private float _timerFlashingSeconds;
	/// <summary>
	/// Starts true so the countdown runs before any blocking change has been announced.
	/// </summary>
	private bool _playerFinishedTranslation = true;

    public float TriggerAfterSeconds = 60f;
    protected float _activationTime;
	
	public SampleANode_Timer()
	{
	}
	
	private void Awake()
	{
	    GameMessenger.Subscribe(GameMessenger.Messages.ChangeBlocking, this);
        GameMessenger.Subscribe(GameMessenger.Messages.CurrentBlockingSwitched, this);
	}
	
	private void OnDestroy()
	{
	    GameMessenger.Unsubscribe(GameMessenger.Messages.ChangeBlocking, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.CurrentBlockingSwitched, this);
	}
	
	public static string GetName ()
	{
		return "Timer";
	}

	public override void Init ()
	{
		base.Init ();
		AddExternalIfNotExist ("seconds");
		AddExternalIfNotExist ("threshold");
	}
	
	/// <summary>
	/// Both values go through float.Parse, so text that isn't a number in the current culture
	/// throws.
	/// </summary>
	protected override void SetExternalValue(string name, string value)
	{
		if (name == "seconds")
			TriggerAfterSeconds = float.Parse (value);
		else if (name == "threshold")
			_timerFlashingSeconds = float.Parse (value);
	}

    public override void Activate()
    {
        base.Activate();
        _activationTime = TriggerAfterSecondsWithBonus;
    }

    /// <summary>
    /// The percent bonus applies only when positive. Example: 60 seconds with a bonus of 25 gives
    /// 60 * 1.25 = 75 seconds.
    /// </summary>
    private float TriggerAfterSecondsWithBonus
    {
        get
        {
            float value = TriggerAfterSeconds;
            if (MainSingleton.Exists)
            {
                int intBonus = MainSingleton.PlayerData.GetSuitBonus(SuitAttributeType.TIMER_BONUS);
                if(intBonus>0)
                {
                    value *= 1 + (intBonus / 100f);
                }
            }
            return value;
        }
    }

    /// <summary>
    /// Gets the seconds remaining until the timer runs out.
    /// </summary>
    public float RealtimeSecondsSinceActivation
    {
        // Goes negative once the countdown passes zero; the timer check condition fires on any
        // value below zero.
        get
        {
            return _activationTime;
        }
    }
	
	public void OnChangeBlocking ()
	{
		_playerFinishedTranslation = false;
	}
	public void OnCurrentBlockingSwitched ()
	{
		_playerFinishedTranslation = true;
	}

    public override void Process()
    {
		if (CameraRoot.BulletCameraInAction || !_playerFinishedTranslation)
			return;
		
        _activationTime -= TimeManager.DeltaTimeScaled;

        if (HUD_Controller.Exists)
        {
            switch (ShowType)
            {
                case TimerShowType.HUD_ShowInHUDText:
                case TimerShowType.HUD_ShowInHUDIcon:
                    // Flashing turns on once the remaining time is at or below the threshold; a
                    // threshold of zero or less disables it.
                    bool needFlashing = _activationTime <= _timerFlashingSeconds && _timerFlashingSeconds > 0f;
                    HUD_Controller.Instance.TimerPanel.SetTimerFlashing(needFlashing);
                    HUD_Controller.Instance.TimerPanel.SetTime(_activationTime, TriggerAfterSecondsWithBonus, ShowType == TimerShowType.HUD_ShowInHUDIcon);
                    break;
            }
        }
    }
}
