/*
 * Runs the handler's Decompress through the base wrapper's Start. Start gets a progress reader, a
 * finish handler and a caller notification.
 */
using System;
using Zenmetor.AsyncOperations;
using Zenmetor.AsyncOperations.Utilities;
using Zenmetor.AssetBundles;

namespace DynamicContent.SharedOperations
{
	public class SharedPackDecompress: AsyncActionWrapper<IProgress, IAsyncAction<IProgress>>, ISharedPackDecompress
	{
		private Action<ISharedPackDecompress> _onFinish;

		public SharedPackDecompress(IPackHandler handler, Action<ISharedPackDecompress> onFinish)
		{
			_onFinish = onFinish;
			Start(
				handler.Decompress,
				GetProgress,
				OnDecompressFinished,
				UserOnFinish);
		}

		private void UserOnFinish()
		{
			// The callback is cleared after its first use, so the caller is told at most once.
			if (_onFinish != null)
			{
				_onFinish(this);
				_onFinish = null;
			}
		}

		public IProgress GetProgress(IAsyncAction<IProgress> operation)
		{
			return operation.progress;
		}

		public void OnDecompressFinished(IAsyncAction<IProgress> decompress, bool wasCancelled)
		{
			// Rethrowing passes the inner decompression failure on to the base wrapper's handling.
			if (decompress.exception != null) { throw decompress.exception;}
		}
	}
}
