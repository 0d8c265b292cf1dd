namespace PlayHaven
{
	/// <summary>
	/// Use this handler with <c>PlayHavenManager.NativeSend*()</c> to be informed when
	/// a request is completed. This could be called right after any of the other handlers are called,
	/// and the delay will depend on dynamic factors like method of presentation selected by the server.
	/// </summary>
	public delegate void RequestCompletedHandler (int requestId);
}
