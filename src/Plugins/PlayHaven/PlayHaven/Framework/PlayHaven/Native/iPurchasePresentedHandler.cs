namespace PlayHaven
{
	/// <summary>
	/// Use this handler with <c>PlayHavenManager.NativeSend*()</c> to be informed when an
	/// attempt to present a purchase has occurred. This is useful for tracking purpose
	/// since it will fire before the user has made the purchase.
	/// </summary>
	public delegate void PurchasePresentedTriggerHandler (int requestId, Purchase purchase);
}
