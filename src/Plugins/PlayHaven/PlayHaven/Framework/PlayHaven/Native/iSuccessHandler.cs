namespace PlayHaven
{
	/// <summary>
	/// Callback that receives an integer request id and returns nothing.
	/// </summary>
	public delegate void SuccessHandler (int requestId);
}
