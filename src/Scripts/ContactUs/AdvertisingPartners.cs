/// <summary>
/// The ad networks that pay the player for an ad; the name goes to analytics as the advertising partner.
/// </summary>
public enum AdvertisingPartners
{
	InvalidAdvertisement,
	ADCOLONY,
	FLURRY,
	TRIALPAY
}
