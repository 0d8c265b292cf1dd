using UnityEngine;

/// <summary>
/// An action that finishes when its duration of game time (slowed by the time scale, stopped by the pause) has passed.
/// </summary>
public class ActionDelay : ActionUpdatable
{
    protected float _duration;
    protected float _startTime;

    public ActionDelay(float seconds) : base()
    {
        _duration = seconds;
    }

    public override void Start()
    {
        base.Start();
        _startTime = Time.time;
    }

    protected override void Update()
    {
        if (Time.time - _startTime >= _duration)
        {
            Finish();
        }
    }
}
