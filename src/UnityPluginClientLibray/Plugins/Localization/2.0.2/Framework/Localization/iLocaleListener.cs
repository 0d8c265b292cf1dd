// ReSharper disable once CheckNamespace
namespace Zenmetor.Localization
{
	/// <summary>
	/// A single callback, so any class can listen without deriving from a base class.
	/// </summary>
	public interface ILocaleListener
	{
		/// <summary>
		/// Handles changing of locale
		/// </summary>
		/// <param name="locale">New locale</param>
		void HandleLocaleChanged (string locale);
	}
}
