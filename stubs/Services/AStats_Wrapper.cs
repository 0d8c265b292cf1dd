// Part of the stand-in for AStats, the game maker's Android statistics plugin, with its wrapper, written from the
// game's callers: events and revenue are recorded in the ServiceLog, nothing is sent.
public class AStats_Wrapper
{
    public enum CVAStep
    {
        CVA_OFFERED,
        CVA_CLICKED,
        CVA_AWARDED
    }

    static readonly AStats_Wrapper s_instance = new AStats_Wrapper();

    public static AStats_Wrapper Instance { get { return s_instance; } }

    public void LogEvent(string category, string name, string value)
    {
        ServiceLog.Add("AStats", "event " + category + "/" + name + " = " + value);
    }

    public void LogCVAStep(CVAStep step)
    {
        ServiceLog.Add("AStats", "CVA step " + step);
    }

    public void TrackGwalletAward(int amount)
    {
        ServiceLog.Add("AStats", "GWallet award " + amount);
    }

    public void TrackRevenueInCents(decimal cents, string productId)
    {
        ServiceLog.Add("AStats", "revenue " + cents + " cents " + productId);
    }
}
