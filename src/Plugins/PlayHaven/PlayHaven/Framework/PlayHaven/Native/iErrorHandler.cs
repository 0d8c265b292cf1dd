namespace PlayHaven
{
	/// <summary>
	/// Use this handler with <c>PlayHavenManager.NativeSend*()</c> to be informed about
	/// any errors that might occur during interactions with PlayHaven.
	/// Errors can be from the initial request or from a post-download
	/// native plugin error.
	/// </summary>
	public delegate void ErrorHandler (int requestId, Error error);
}
