using System;
using UnityEngine;

/// <summary>
/// Achievements on the phone's game service (Unity's Social API): the player is signed in before the first report;
/// progress is given as 0..1 and reported in percent.
/// </summary>
public static class SocialHelper
{
	public static void LoginAchievements(Action onLoggedIn)
	{
		if (Social.localUser.authenticated)
		{
			if (onLoggedIn != null)
			{
				onLoggedIn();
			}
			return;
		}
		Social.localUser.Authenticate(delegate(bool success)
		{
			if (success && onLoggedIn != null)
			{
				onLoggedIn();
			}
		});
	}

	public static void ReportAchievementProgress(string id, float progress)
	{
		if (!Social.localUser.authenticated)
		{
			return;
		}
		Social.ReportProgress(id, Mathf.Clamp01(progress) * 100.0, null);
	}
}
