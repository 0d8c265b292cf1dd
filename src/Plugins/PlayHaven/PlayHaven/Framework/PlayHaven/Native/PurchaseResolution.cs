/*
 * Purchase outcomes; the default value is Bought, which is 0, not Unset.
 */
namespace PlayHaven
{
	public enum PurchaseResolution
	{
		Bought,
		Cancelled,
		Error,
		Invalid,
		Owned,
		Unset
	}
}
