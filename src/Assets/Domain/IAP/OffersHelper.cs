using System;

public static class OffersHelper
{
	private static OffersConfig _config;

	public static event Action<OfferData> OfferActivated = delegate { };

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
			OfferActivated(offer);
		}
	}
}
