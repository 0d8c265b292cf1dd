namespace PlayHaven
{
	/// <summary>
	/// Callback that receives only an integer request id and returns nothing.
	/// </summary>
	public delegate void DidDisplayContentHandler (int requestId);
}
