using UnityEngine;

// The game's wrapper of the phone's games service (sign-in, achievements, leaderboards), over Unity's Social API.
public class ASocial_Wrapper
{
	static ASocial_Wrapper _instance;

	public static ASocial_Wrapper Instance
	{
		get
		{
			if (_instance == null)
				_instance = new ASocial_Wrapper();
			return _instance;
		}
	}

	public bool IsSignedIn
	{
		get { return Social.localUser.authenticated; }
	}

	public void SignIn()
	{
		Social.localUser.Authenticate(delegate(bool success) { Debug.Log("Social: signed in " + success); });
	}

	public void ShowAchievements()
	{
		Social.ShowAchievementsUI();
	}

	public void ShowLeaderboards()
	{
		Social.ShowLeaderboardUI();
	}
}
