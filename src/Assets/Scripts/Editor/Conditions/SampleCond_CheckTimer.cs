/// <summary>
/// Condition that waits for the timer to run out.
/// </summary>
public class SampleCond_CheckTimer : Cond_Base <SampleANode_Timer>
{
	public SampleANode_Timer _timer;
	
	public static string GetName()
	{
		return "Timer Check";
	}
	
	public override void Init(SampleANode_Timer timer)
	{
		_timer = timer;
	}
	
	public override SampleANode_Timer GetNode()
	{
		return _timer;
	}
	
    public override bool Check()
    {
		if(!base.Check())
		    return false;
        
		if (_timer == null)
            return false;

        // The property holds the remaining seconds. The check passes only once it drops below
        // zero, not at exactly zero.
        return _timer.RealtimeSecondsSinceActivation < 0;
    }
}
