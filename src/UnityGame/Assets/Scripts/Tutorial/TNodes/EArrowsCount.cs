/// <summary>
/// Whether a tutorial arrow points at one HUD element or at each element of its type.
/// </summary>
public enum EArrowsCount
{
	SINGLE,
	MULTY
}
