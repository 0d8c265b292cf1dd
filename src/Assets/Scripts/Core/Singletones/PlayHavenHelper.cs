using PlayHaven;

/// <summary>
/// PlayHaven: a session opened at start and on every return to the game, and the content of named placements
/// (cross-promotions, announcements).
/// </summary>
public static class PlayHavenHelper
{
	private const string PLAYHAVEN_TOKEN = "PLAYHAVEN_TOKEN";
	private const string PLAYHAVEN_SECRET = "PLAYHAVEN_SECRET";

	private static bool _wasInited = false;

	public static void Init()
	{
		if (_wasInited)
		{
			return;
		}
		PlayHavenManager.Open(PLAYHAVEN_TOKEN, PLAYHAVEN_SECRET);
		_wasInited = true;
	}

	public static void Resume()
	{
		if (_wasInited)
		{
			PlayHavenManager.Open(PLAYHAVEN_TOKEN, PLAYHAVEN_SECRET);
		}
	}

	public static void ShowPlacement(string placement)
	{
		if (_wasInited)
		{
			PlayHavenManager.ContentRequest(placement);
		}
	}

	public static void Destroy()
	{
		if (_wasInited)
		{
			PlayHavenManager.Close();
			_wasInited = false;
		}
	}
}
