// How an armor breaks: worn out by the hits it takes, or gone with its season.
public enum BrokenType
{
	HEALTH_BROKEN_TYPE,
	SEASANAL_BROKEN_TYPE
}
