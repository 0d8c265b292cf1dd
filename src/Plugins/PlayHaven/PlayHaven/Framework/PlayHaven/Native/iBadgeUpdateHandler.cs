namespace PlayHaven
{
	/// <summary>
	/// Callback that receives a request id and the badge text for that request.
	/// </summary>
	public delegate void BadgeUpdateHandler (int requestId, string badge);
}
