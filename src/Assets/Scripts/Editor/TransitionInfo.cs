/// <summary>
/// A camera transition between two blockings of a scene, by the blockings' names.
/// </summary>
public class TransitionInfo
{
    public string from;
    public string to;

    public TransitionInfo(string from, string to)
    {
        this.from = from;
        this.to = to;
    }
}
