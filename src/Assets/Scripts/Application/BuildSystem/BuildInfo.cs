namespace Zenmetor.UnityBuildSystem
{
	/// <summary>
	/// What the build system writes into each build: the store version and the tag that names this build's content.
	/// </summary>
	public static class BuildInfo
	{
		public const string bundleShortVersionString = "1.0.0";

		public const string buildTag = "normandy-1.0.0";
	}
}
