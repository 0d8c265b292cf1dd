using Zenmetor.Localization;

/// <summary>
/// Makes the text of a local notification: the localized text of its nameId; none for an entry without one.
/// </summary>
public class LocalNotificationsMessageMaker
{
	public string MakeMessage(LocalNotificationsData data)
	{
		if (data == null || string.IsNullOrEmpty(data.nameId))
		{
			return null;
		}
		return Strings.GetString(data.nameId);
	}
}
