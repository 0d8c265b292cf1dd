namespace PlayHaven
{
	/// <summary>
	/// Callback with the same single request-id signature as DidDisplayContentHandler.
	/// </summary>
	public delegate void WillDisplayContentHandler (int requestId);
}
