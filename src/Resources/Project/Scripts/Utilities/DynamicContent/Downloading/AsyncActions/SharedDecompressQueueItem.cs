/*
 * Queue item for a shared pack decompression. It fixes the progress type to IProgress and passes
 * both stand-by progress values and the finish callback to the generic queue wrapper.
 */
using System;
using Zenmetor.AssetBundles;

namespace DynamicContent.SharedOperations
{
	public class SharedDecompressQueueItem: SharedActionQueueWrapper<ISharedPackDecompress, IProgress>, ISharedPackDecompress, ISharedPackDecompressQueueWrapper
	{
		public SharedDecompressQueueItem(
			IProgress progressBeforeCancel, IProgress progressIfCancelled, Action<ISharedPackDecompress> onOperationFinishedCallback)
			:base(progressBeforeCancel, progressIfCancelled, onOperationFinishedCallback)
		{
		}
	}
}
