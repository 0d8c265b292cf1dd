using System.Collections.Generic;

// Timed offers on packs: the packs with a TOOrder come in pairs (same TOOrder) and are offered by their offers in
// Offers.xml. A one-time offer (OTO) pair is shown once, the next pair after it; a limited-time offer (LTO) pair is
// shown once when it starts and keeps its discount until its time, on the server's clock, runs out.
public class TimeOffersManager
{
	public void Init()
	{
		MainSingleton.PlayerData.ProcessOffers();
	}

	public List<PackShopItem> TryGetNextOTOPacks()
	{
		foreach (List<PackShopItem> pair in GetPairs())
		{
			List<PackShopItem> offered = new List<PackShopItem>();
			foreach (PackShopItem pack in pair)
			{
				if (FindOffer(pack.id, OfferType.ONETIME) == null)
				{
					continue;
				}
				// No effect on an offer that is active already or was shown once.
				MainSingleton.PlayerData.TryActivateOffer(pack.id);
				OfferData active = MainSingleton.PlayerData.GetActiveOffer(pack.id);
				if (active != null && active.offerType == OfferType.ONETIME)
				{
					offered.Add(pack);
				}
			}
			if (offered.Count > 0)
			{
				return offered;
			}
		}
		return null;
	}

	public List<PackShopItem> TryGetLTOPacks()
	{
		foreach (List<PackShopItem> pair in GetPairs())
		{
			List<PackShopItem> offered = new List<PackShopItem>();
			foreach (PackShopItem pack in pair)
			{
				OfferData offer = FindOffer(pack.id, OfferType.LIMITED);
				if (offer == null || MainSingleton.PlayerData.IsOfferDisplayed(offer.id))
				{
					continue;
				}
				if (MainSingleton.PlayerData.GetActiveOffer(pack.id) == null)
				{
					MainSingleton.PlayerData.TryActivateOffer(pack.id);
					if (MainSingleton.PlayerData.LastOfferId == offer.id)
					{
						// A limited offer's time starts when its time left is first read.
						int timeLeft = MainSingleton.PlayerData.LastOfferTimeLeftSec;
					}
				}
				if (MainSingleton.PlayerData.GetActiveOffer(pack.id) != null)
				{
					offered.Add(pack);
				}
			}
			if (offered.Count > 0)
			{
				return offered;
			}
		}
		return null;
	}

	public void SpendLTOPacks(List<PackShopItem> packs)
	{
		foreach (PackShopItem pack in packs)
		{
			OfferData offer = MainSingleton.PlayerData.GetActiveOffer(pack.id);
			if (offer != null)
			{
				MainSingleton.PlayerData.MarkOfferAsDisplayed(offer.id);
			}
		}
	}

	private static OfferData FindOffer(string packId, OfferType type)
	{
		return OffersHelper.Config.items.Find(offer => offer.itemId == packId && offer.offerType == type && offer.enabled != 0);
	}

	private static List<List<PackShopItem>> GetPairs()
	{
		SortedDictionary<int, List<PackShopItem>> byOrder = new SortedDictionary<int, List<PackShopItem>>();
		foreach (PackShopItem pack in MainSingleton.ShopData.ShopConfig.GetItemsByType<PackShopItem>())
		{
			if (pack.TOOrder <= 0 || pack.IsPurchased())
			{
				continue;
			}
			List<PackShopItem> pair;
			if (!byOrder.TryGetValue(pack.TOOrder, out pair))
			{
				pair = new List<PackShopItem>();
				byOrder.Add(pack.TOOrder, pair);
			}
			pair.Add(pack);
		}
		return new List<List<PackShopItem>>(byOrder.Values);
	}
}
