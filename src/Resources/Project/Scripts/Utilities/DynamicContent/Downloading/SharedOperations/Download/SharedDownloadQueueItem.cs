/*
 * Queue item for a shared pack download. It fixes the progress type to download progress and the
 * result to a check result, and passes the stand-by progress values on.
 */
using System;
using Zenmetor.AssetBundles;

namespace DynamicContent.SharedOperations
{
	public class SharedDownloadQueueItem: SharedFuncQueueWrapper<ISharedPackDownload, IDownloadProgress, ISharedPackCheckResult>, ISharedPackDownload, ISharedPackDownloadQueueWrapper
	{
		public SharedDownloadQueueItem(
			IDownloadProgress progressBeforeCancel, IDownloadProgress progressIfCancelled,
			Action<ISharedPackDownload> onOperationFinishedCallback)
			:base(progressBeforeCancel, progressIfCancelled, onOperationFinishedCallback)
		{
		}
	}
}
