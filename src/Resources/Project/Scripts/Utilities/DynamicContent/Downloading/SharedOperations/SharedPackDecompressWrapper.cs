/*
 * Per-caller wrapper around a shared decompression. Its user callback passes this wrapper to the
 * caller, and a null callback is ignored.
 */
using System;
using Zenmetor.AssetBundles;

namespace DynamicContent.SharedOperations
{
	public class SharedPackDecompressWrapper: SharedActionWrapper<IProgress>, ISharedPackDecompressWrapper
	{
		public SharedPackDecompressWrapper(
			ISharedPackDecompress operation, Action<ISharedOperationWrapper> onCancel,
			Action<ISharedPackDecompress> userCallback)
			: base(operation, onCancel)
		{
			SetUserCallback(
				() =>
				{
					if (userCallback != null)
					{userCallback(this);}
				});
		}
	}
}
