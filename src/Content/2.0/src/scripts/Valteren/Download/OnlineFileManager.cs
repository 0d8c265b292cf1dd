/*
 * Caps how many online operations run at once. Each request is built by a factory around a wrapped
 * callback, then started at once if fewer than the maximum are running, or else queued in FIFO
 * order. The wrapped callback runs the caller's onFinish, frees a slot and starts the next queued
 * operation, if there is one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Zenmetor.DownloadableFiles;

namespace DownloadableContent.OnlineFileManager
{
	public class OnlineFileManager : IOnlineFileManager
	{
		/// <summary>
		/// Counts operations that have started and whose finish callback has not yet run.
		/// </summary>
		private int _currentConcurrentOperations;
		private readonly int _maxConcurrentOperations;
		private readonly Queue<IDelayedOperation> _delayedOperations = new Queue<IDelayedOperation>();
		private readonly IDelayedFileCheckFactory _fileCheckFactory;
		private readonly IDelayedDownloadToStreamFactory _downloadToStreamFactory;
		private readonly IDelayedDownloadToFileFactory _downloadToFileFactory;

		public OnlineFileManager(int maxConcurrentOperations, IDelayedFileCheckFactory fileCheckFactory, IDelayedDownloadToStreamFactory downloadToStreamFactory, IDelayedDownloadToFileFactory downloadToFileFactory)
		{
			_maxConcurrentOperations = maxConcurrentOperations;
			_fileCheckFactory = fileCheckFactory;
			_downloadToStreamFactory = downloadToStreamFactory;
			_downloadToFileFactory = downloadToFileFactory;
		}

		public IFileCheck FileCheck(string url, Action<IFileCheck> onFinish)
		{
			IDelayedFileCheck operation = _fileCheckFactory(url, GetOperationFinishedCallback(onFinish));
			EnqueDelayedOperation(operation);
			return operation;
		}

		public IDownloadToStream DownloadToStream(string url, Stream writeTo, Action<IDownloadToStream> onFinish)
		{
			IDelayedDownloadToStream operation = _downloadToStreamFactory(url, writeTo, GetOperationFinishedCallback(onFinish));
			EnqueDelayedOperation(operation);
			return operation;
		}

		public IDownloadToFile DownloadToFile(string url, string localPath, Action<IDownloadToFile> onFinish)
		{
			IDelayedDowloadToFile operation = _downloadToFileFactory(url, localPath, GetOperationFinishedCallback(onFinish));
			EnqueDelayedOperation(operation);
			return operation;
		}

		private void EnqueDelayedOperation(IDelayedOperation operation)
		{
			// Example with a maximum of 2: the first two requests start at once, and a third waits
			// in the queue until one of them finishes.
			if(_currentConcurrentOperations < _maxConcurrentOperations)
			{
				_currentConcurrentOperations++;
				operation.StartOperation();
			}
			else
			{
				_delayedOperations.Enqueue(operation);
			}
		}

		private Action<TOperation> GetOperationFinishedCallback<TOperation>(Action<TOperation> onFinish)
		{
			return delegate(TOperation operation)
			{
				if(onFinish != null)
				{
					onFinish(operation);
				}

				// When a queued operation takes the freed slot, the count drops and rises again at
				// once, so it stays at the maximum while work is queued.
				_currentConcurrentOperations--;
				if(_delayedOperations.Count > 0)
				{
					_currentConcurrentOperations++;
					_delayedOperations.Dequeue().StartOperation();
				}
			};
		}
	}
}
