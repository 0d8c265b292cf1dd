// Part of the Zenmetor Localization plugin (the game maker's in-house library), written from the game's callers:
// a string id kept in a field (a tutorial node's message); cast to string it gives the localized text.
using System;

// ReSharper disable once CheckNamespace
namespace Zenmetor.Localization
{
	[Serializable]
	public struct LocalizedString
	{
		public string id;

		public LocalizedString(string id)
		{
			this.id = id;
		}

		public string Id
		{
			get { return id ?? string.Empty; }
		}

		public static explicit operator string(LocalizedString s)
		{
			return Strings.GetString(s.Id);
		}

		public static implicit operator LocalizedString(string id)
		{
			return new LocalizedString(id);
		}

		public override string ToString()
		{
			return (string)this;
		}
	}
}
