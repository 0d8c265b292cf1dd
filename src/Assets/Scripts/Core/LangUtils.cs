using System;
using System.Collections.Generic;

/// <summary>
/// Language helpers: raising an event that may have no subscribers, appending arrays to lists, parsing enums.
/// </summary>
public static class LangUtils
{
	public static void InvokeEvent(this Action action)
	{
		if (action != null)
		{
			action();
		}
	}

	public static void InvokeEvent<T>(this Action<T> action, T argument)
	{
		if (action != null)
		{
			action(argument);
		}
	}

	public static void AddArray<T>(List<T> list, T[] array)
	{
		if (array != null)
		{
			list.AddRange(array);
		}
	}

	/// <summary>
	/// The value of T named value (case ignored); default(T) for an empty or unknown name.
	/// </summary>
	public static T StringToEnum<T>(string value) where T : struct
	{
		T result;
		if (!string.IsNullOrEmpty(value) && Enum.TryParse(value.Trim(), true, out result))
		{
			return result;
		}
		return default(T);
	}
}
