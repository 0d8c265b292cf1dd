// Part of the Zenmetor Localization plugin (the game maker's in-house library), written from the game's callers.
// String table: one plain UTF-8 text file per locale, shipped as a Resources text asset at
// Assets/Resources/Localization/<locale>.txt (ResourceSource.Resources; <locale> is a code like "en"), read through
// an IStreamGetter. One entry per line: the string id, a tab, the text. In the id and the text "\n", "\t" and "\\"
// stand for a line break, a tab and a backslash. Blank lines and lines that start with '#' are skipped. When the
// locale has no table, the "en" table is used.
// An id that the table lacks goes to Manager.UntranslatedStringHandler (by default it answers the id itself, since
// most of the game's ids are English texts); the answer then goes through Manager.StringDecorator if one is set.
namespace Zenmetor.Localization
{
	public static class Strings
	{
		static readonly LocalizationManager s_manager = new LocalizationManager();

		public static LocalizationManager Manager
		{
			get { return s_manager; }
		}

		public static string Locale
		{
			get { return s_manager.Locale; }
			set { s_manager.Locale = value; }
		}

		public static string GetString(string id)
		{
			return s_manager.GetString(null, id);
		}

		public static string GetStringFormat(string id, params object[] args)
		{
			return s_manager.GetStringFormat(null, id, args);
		}
	}
}
