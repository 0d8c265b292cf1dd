/// <summary>
/// The campaigns of the achievements by the index of their region on the map.
/// </summary>
public static class CampaignIdentifer
{
	public const int WW1 = 0;
	public const int WW2 = 1;
	public const int WW3 = 2;
}
