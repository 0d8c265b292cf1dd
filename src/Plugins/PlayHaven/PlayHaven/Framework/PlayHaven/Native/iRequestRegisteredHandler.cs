namespace PlayHaven
{
	/// <summary>
	/// Callback that receives only an integer request id, like several sibling handlers.
	/// </summary>
	public delegate void RequestRegisteredHandler (int requestId);
}
