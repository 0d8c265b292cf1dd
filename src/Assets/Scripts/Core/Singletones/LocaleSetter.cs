using Zenmetor.Localization;

/// <summary>
/// Sets the locale whose texts (and localized assets) the game shows.
/// </summary>
public static class LocaleSetter
{
	public static void SetLocale(string locale)
	{
		if (!string.IsNullOrEmpty(locale) && locale != Strings.Locale)
		{
			Strings.Locale = locale;
		}
	}
}
