namespace PlayHaven
{
	/// <summary>
	/// Use this delegate with <c>PlayHavenManager.SetDismissHandler ()</c> to be informed when the
	/// content is dismissed. This handler can be used to perform tasks to clean up
	/// any objects related to the request that was dismissed.
	/// </summary>
	public delegate void DismissHandler (int requestId, DismissType dismissType);
}
