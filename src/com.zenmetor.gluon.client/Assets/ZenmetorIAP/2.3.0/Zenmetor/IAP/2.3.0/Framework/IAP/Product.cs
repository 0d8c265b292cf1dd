using System.Globalization;

// ReSharper disable once CheckNamespace

namespace Zenmetor.IAP
{
	public class Product : IIAPProduct
	{
		public string title { get; set; }
		public string description { get; set; }
		public string productIdentifier { get; set; }
		public string currencySymbol { get; set; }
		public string currencyCode { get; set; }
		public string localeIdentifier { get; set; }
		public string countryCode { get; set; }

		private string _priceAsString = string.Empty;

		// The store's price text ("$4.99", "4,99 €"); price is its number.
		public string priceAsString
		{
			get { return _priceAsString; }
			set
			{
				_priceAsString = value ?? string.Empty;
				string digits = string.Empty;
				foreach (char c in _priceAsString)
				{
					if (char.IsDigit(c) || c == '.' || c == ',')
					{
						digits += c == ',' ? '.' : c;
					}
				}
				decimal parsed;
				price = decimal.TryParse(digits, NumberStyles.Number, CultureInfo.InvariantCulture, out parsed) ? parsed : 0m;
			}
		}

		public decimal price { get; set; }
	}
}
