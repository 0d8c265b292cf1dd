/*
 * Mutable result of a pack list check, starting in the Unknown state with a null size and an empty
 * details dictionary keyed by string, all properties settable.
 */
namespace DynamicContent.PackListHandlerImpl
{
	using System.Collections.Generic;
	using Zenmetor.AssetBundles;

	public sealed class PackListCheckResult : IPackListCheckResult
	{
		public PackListCheckResult()
		{
			this.state = SharedPackState.Unknown;
			this.size = null;
			this.details = new Dictionary<string, ISharedPackCheckResultTuple>();
		}



		public SharedPackState state {get; set;}

		public long? size {get; set;}

		public IDictionary<string, ISharedPackCheckResultTuple> details {get; set;}
	}
}
