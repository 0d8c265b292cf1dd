using UnityEngine;

// The offers of Offers.xml; PlayerData activates them and keeps their times.
public static class OffersHelper
{
	private static OffersConfig _config;

	public static OffersConfig Config
	{
		get
		{
			if (_config == null)
			{
				_config = OffersConfig.LoadInstance() ?? new OffersConfig();
			}
			return _config;
		}
	}

	public static void NotifyOfferActivated(string offerId)
	{
		OfferData offer = Config.items.Find(item => item.id == offerId);
		if (offer != null)
		{
			Debug.Log("Offer " + offer.id + " on " + offer.itemId + ": " + offer.offerType + ", " + offer.discount + "% off");
		}
	}
}
