using UnityEngine;

/// <summary>
/// The local notifications that call the player back: while the game is away (paused or closed) the ones of
/// LocalNotifications.xml are scheduled, each after its delay; when the game comes back they are cleared. The player
/// can turn them off in the settings (kept in PlayerPrefs).
/// </summary>
public class LocalNotificationsManager : SingletonSpawningMonoBehaviour<LocalNotificationsManager>
{
	public const int SECONDS_IN_DAY = 24 * 60 * 60;

	private const string NOTIFICATIONS_ENABLE_KEY = "GameOptions.NotificationsEnable";

	private LocalNotificationsConfig _config;

	private LocalNotificationsMessageMaker _messageMaker;

	private bool _running;

	public static bool NotificationsEnable
	{
		get { return PlayerPrefs.GetInt(NOTIFICATIONS_ENABLE_KEY, 1) != 0; }
		set
		{
			PlayerPrefs.SetInt(NOTIFICATIONS_ENABLE_KEY, value ? 1 : 0);
			if (!value && ANM_Wrapper.Instance != null)
			{
				ANM_Wrapper.Instance.ClearScheduled();
			}
		}
	}

	public void Run(LocalNotificationsMessageMaker messageMaker)
	{
		_messageMaker = messageMaker;
		if (_config == null)
		{
			_config = LocalNotificationsConfig.LoadInstance();
		}
		ANM_Wrapper.Init(NotificationsEnable);
		ClearNotifications();
		_running = true;
	}

	public void CreateLocalNotifications()
	{
		if (!_running || ANM_Wrapper.Instance == null)
		{
			return;
		}
		ANM_Wrapper.Instance.ClearScheduled();
		if (!NotificationsEnable || _config == null)
		{
			return;
		}
		foreach (LocalNotificationsData data in _config.items)
		{
			string message = _messageMaker.MakeMessage(data);
			if (data.delaySec > 0 && !string.IsNullOrEmpty(message))
			{
				ANM_Wrapper.Instance.SendNotificationSecsFromNow(data.delaySec, message, data.id);
			}
		}
	}

	private void ClearNotifications()
	{
		ANM_Wrapper.Instance.ClearScheduled();
		ANM_Wrapper.Instance.ClearActive();
	}

	private void OnApplicationPause(bool pause)
	{
		if (!_running)
		{
			return;
		}
		if (pause)
		{
			CreateLocalNotifications();
		}
		else
		{
			ClearNotifications();
		}
	}

	protected override void OnApplicationQuit()
	{
		base.OnApplicationQuit();
		CreateLocalNotifications();
	}
}
