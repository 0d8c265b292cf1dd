using UnityEngine;

/// <summary>
/// The support screen (Helpshift, through the customer support plugin): opened for the player's id, with the badge
/// that counts the support team's unread answers.
/// </summary>
public static class HelpShiftHelper
{
	private const string PLAYER_ID_KEY = "player_id";

	public static bool IsAvailable
	{
		get { return ACS_Wrapper.Instance != null; }
	}

	public static void Init()
	{
		ACS_Wrapper.Init();
	}

	public static void Open(string playerId)
	{
		if (!IsAvailable)
		{
			return;
		}
		ACS_Wrapper.Instance.SetUserId(playerId);
		ACS_Wrapper.Instance.AddToUserData(PLAYER_ID_KEY, playerId);
		ACS_Wrapper.Instance.SupportButtonClick();
	}

	public static void TrackRevenueInUSD(float priceInUSD)
	{
		if (IsAvailable)
		{
			ACS_Wrapper.Instance.TrackRevenue(string.Empty, (decimal)priceInUSD);
		}
	}

	// badgeAmount is the count the badge shows (-1: not shown yet); the badge (the label's parent) shows only a count above 0.
	public static void UpdateBadgeLabel(ref int badgeAmount, UILabel badge)
	{
		if (!IsAvailable || badge == null)
		{
			return;
		}
		int count = ACS_Wrapper.Instance.NotificationCount;
		if (count == badgeAmount)
		{
			return;
		}
		badgeAmount = count;
		badge.text = count.ToString();
		if (badge.transform.parent != null)
		{
			badge.transform.parent.gameObject.SetActive(count > 0);
		}
	}
}
