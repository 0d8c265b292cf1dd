/// <summary>
/// Plain data for one bonus crate entry: its type, two numeric parameters and a weight.
/// </summary>
public class BonusCrate
{
    public BonusCrateType Type;
    public float Param1;
    public float Param2;
    public float Weight;
}
