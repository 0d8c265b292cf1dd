namespace Core.AndroidHelpers
{
	/// <summary>
	/// The name under which MainSingleton reaches AndroidUtils (the same instance).
	/// </summary>
	public class AndroidUtils : global::AndroidUtils
	{
	}
}
