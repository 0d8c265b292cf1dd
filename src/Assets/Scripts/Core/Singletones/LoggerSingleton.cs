using System;
using UnityEngine;

/// <summary>
/// A named logger with one instance, I. Messages are built only when their level is logged; Debug is not, nor the
/// Info of the maker's packages ("Package." loggers), which traces every step of their operations.
/// </summary>
public class LoggerSingleton<T> where T : LoggerSingleton<T>, new()
{
	private static T _instance;

	private static string _loggerName = typeof(T).FullName;

	public static T I
	{
		get
		{
			if (_instance == null)
			{
				_instance = new T();
			}
			return _instance;
		}
	}

	protected static void SetLoggerName(string name)
	{
		_loggerName = name;
	}

	public void Debug(Func<string> message)
	{
	}

	public void Info(Func<string> message)
	{
		if (_loggerName.StartsWith("Package."))
		{
			return;
		}
		UnityEngine.Debug.Log("[" + _loggerName + "] " + message());
	}
}
