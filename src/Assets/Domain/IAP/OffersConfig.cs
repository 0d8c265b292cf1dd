using System.Collections.Generic;

public class OffersConfig
{
	public List<OfferData> items = new List<OfferData>();

	public static OffersConfig LoadInstance()
	{
		return Utils.DeserializeObject<OffersConfig>("Assets/Configs/XML/Offers.xml");
	}
}
