// Whether the tutorial points one arrow at one element or arrows at every element of the type.
public enum EArrowsCount
{
	SINGLE,
	MULTY
}
