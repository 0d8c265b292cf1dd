// ReSharper disable once CheckNamespace

namespace Zenmetor.IAP
{
	/// <summary>
	/// price is a decimal, which holds amounts such as 0.99 exactly where float would round;
	/// priceAsString is a separate text value.
	/// </summary>
	public interface IIAPProduct
	{
		string title { get; }
		string description { get; }
		string productIdentifier { get; }
		decimal price { get; }
		string priceAsString { get; }
		string currencySymbol { get; }
		string currencyCode { get; }
		string localeIdentifier { get; }
		string countryCode { get; }
	}
}
