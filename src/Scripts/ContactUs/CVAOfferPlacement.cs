/// <summary>
/// Where a CVA (watch a video for a reward) offer was made: after a mission, or from a "get free" button.
/// </summary>
public enum CVAOfferPlacement
{
	MISSION,
	GET_FREE
}
