/// <summary>
/// Kinds of offer, with NONE set to -1 so the real kinds start at 0.
/// </summary>
public enum OfferType
{
	NONE = -1,
	REGULAR = 0,
	LIMITED = 1,
	ONETIME = 2
}
