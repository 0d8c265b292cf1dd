// Part of the Zenmetor Localization plugin (the game maker's in-house library), written from the game's callers:
// keeps the locale and its string table (format: see Strings.cs) and answers strings by id.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace Zenmetor.Localization
{
	public class LocalizationManager
	{
		public const string DefaultLocale = "en";

		string _locale;
		Dictionary<string, string> _table;

		public Func<string, string, string> UntranslatedStringHandler = (context, id) => id;

		public Func<string, string, string, string> StringDecorator;

		readonly IStreamGetter _streamGetter = new ResourcesStreamGetter("Localization/");

		public string Locale
		{
			get { return _locale ?? (_locale = LocaleOf(Application.systemLanguage)); }
			set
			{
				_locale = value;
				_table = null;
			}
		}

		public string GetString(string context, string id)
		{
			if (string.IsNullOrEmpty(id))
				return string.Empty;
			string s;
			if (!Table.TryGetValue(id, out s))
				s = UntranslatedStringHandler != null ? UntranslatedStringHandler(context, id) : null;
			return StringDecorator != null ? StringDecorator(context, id, s) : s;
		}

		public string GetStringFormat(string context, string id, object[] args)
		{
			string format = GetString(context, id);
			if (format == null || args == null || args.Length == 0)
				return format;
			try
			{
				return string.Format(format, args);
			}
			catch (FormatException)
			{
				UnityEngine.Debug.LogWarning("Localization: bad format string for " + id + ": " + format);
				return format;
			}
		}

		Dictionary<string, string> Table
		{
			get
			{
				if (_table == null)
					_table = Load(Locale) ?? Load(DefaultLocale) ?? new Dictionary<string, string>();
				return _table;
			}
		}

		Dictionary<string, string> Load(string locale)
		{
			Stream stream = _streamGetter.GetStream(locale);
			if (stream == null)
				return null;
			Dictionary<string, string> table = new Dictionary<string, string>();
			using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
			{
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					if (line.Length == 0 || line[0] == '#')
						continue;
					int tab = line.IndexOf('\t');
					if (tab <= 0)
						continue;
					table[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
				}
			}
			return table;
		}

		static string Unescape(string s)
		{
			if (s.IndexOf('\\') < 0)
				return s;
			StringBuilder sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 'n' ? '\n' : n == 't' ? '\t' : n);
				}
				else
					sb.Append(c);
			}
			return sb.ToString();
		}

		static string LocaleOf(SystemLanguage language)
		{
			switch (language)
			{
				case SystemLanguage.French: return "fr";
				case SystemLanguage.German: return "de";
				case SystemLanguage.Italian: return "it";
				case SystemLanguage.Spanish: return "es";
				case SystemLanguage.Portuguese: return "pt";
				case SystemLanguage.Russian: return "ru";
				case SystemLanguage.Ukrainian: return "uk";
				case SystemLanguage.Polish: return "pl";
				case SystemLanguage.Dutch: return "nl";
				case SystemLanguage.Swedish: return "sv";
				case SystemLanguage.Norwegian: return "no";
				case SystemLanguage.Danish: return "da";
				case SystemLanguage.Finnish: return "fi";
				case SystemLanguage.Turkish: return "tr";
				case SystemLanguage.Japanese: return "ja";
				case SystemLanguage.Korean: return "ko";
				case SystemLanguage.Chinese:
				case SystemLanguage.ChineseSimplified: return "zh-Hans";
				case SystemLanguage.ChineseTraditional: return "zh-Hant";
				case SystemLanguage.Arabic: return "ar";
				case SystemLanguage.Hebrew: return "he";
				case SystemLanguage.Greek: return "el";
				case SystemLanguage.Czech: return "cs";
				case SystemLanguage.Hungarian: return "hu";
				case SystemLanguage.Romanian: return "ro";
				case SystemLanguage.Indonesian: return "id";
				case SystemLanguage.Thai: return "th";
				case SystemLanguage.Vietnamese: return "vi";
				default: return DefaultLocale;
			}
		}
	}
}
