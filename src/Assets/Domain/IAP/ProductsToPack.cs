public enum OfferType
{
	REGULAR = 0,
	LIMITED = 1,
	ONETIME = 2
}
