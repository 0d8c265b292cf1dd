namespace PlayHaven
{
	/// <summary>
	/// Use this delegate with <c>PlayHavenManager.SetDismissHandler()</c> to be informed
	/// when the content is dismissed. This handler can be used to perform such tasks as
	/// resuming 'rest of game' playback for example.
	/// </summary>
	public delegate void SimpleDismissHandler ();
}
