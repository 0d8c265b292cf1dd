using System.Collections.Generic;

// ReSharper disable once CheckNamespace

namespace Zenmetor.IAP
{
	// The products the store validated, by product id, as the store wrapper last received them.
	public abstract class IAPBase
	{
		public static Dictionary<string, IIAPProduct> _validatedProducts = new Dictionary<string, IIAPProduct>();
	}
}
