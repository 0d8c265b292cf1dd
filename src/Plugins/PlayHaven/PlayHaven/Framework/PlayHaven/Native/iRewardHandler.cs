namespace PlayHaven
{
	/// <summary>
	/// Use this handler with <c>PlayHavenManager.NativeSend*()</c> to be informed when
	/// a reward is achieved by an in-app user action. For example: Content dismisses
	/// because user has interacted with it and server wants to award app with reward.
	/// </summary>
	public delegate void RewardTriggerHandler (int requestId, Reward reward);
}
