/*
 * Catalog sort orders, each key in an ascending and a descending form; NAME_ASC is 0.
 */
using UnityEngine;

namespace zenmetor.Gluon
{
	public enum CatalogSort
	{
		NAME_ASC,
		NAME_DESC,
		PRICE_ASC,
		PRICE_DESC,
		CURRENCY_ASC,
		CURRENCY_DESC,
		CUSTOM_ASC,
		CUSTOM_DESC
	}
}
