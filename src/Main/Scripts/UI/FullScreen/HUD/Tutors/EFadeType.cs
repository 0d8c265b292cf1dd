// The shape of the tutorial's fade around the element it shows.
public enum EFadeType
{
	NONE,
	CIRCLE,
	RECTANGLE
}
