/*
 * Finishes a delay once the real time elapsed since Start, multiplied by the shared static
 * TimeScale, reaches the duration; with TimeScale 2 a 3-second delay ends after 1.5 real seconds.
 */
using UnityEngine;

public class ActionRealtimeDelay : ActionDelay
{
    public static float TimeScale = 1f;

    public ActionRealtimeDelay(float seconds) : base(seconds)
    {
    }

    public override void Start()
    {
        base.Start();
        _startTime = TimeManager.Realtime;
    }

    protected override void Update()
    {
        float deltaTime = TimeManager.Realtime - _startTime;
        deltaTime *= TimeScale;
        if(deltaTime >= _duration)
        {
            Finish();
        }
    }
}
