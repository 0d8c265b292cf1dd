/*
 * Tracks running stream downloads so that all of them can be cancelled together. Downloads are
 * registered with AddDownload. The wrapper returned by GetOnDownloadFinished removes each finished
 * download from the set before it calls the caller's callback.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Zenmetor.DownloadableFiles;

public class DownloadOperationManager : IDownloadOperationManager
{
	private HashSet<IDownloadToStream> _operations = new HashSet<IDownloadToStream>();

	public DownloadOperationManager() {}

	public IDownloadToStream AddDownload(IDownloadToStream download)
	{
		_operations.Add(download);
		return download;
	}

	public Action<IDownloadToStream> GetOnDownloadFinished(Action<IDownloadToStream> cb)
	{
		return delegate(IDownloadToStream operation) {
			OnDownloadFinished(operation);
			if(cb != null) 
			{
				cb(operation);
			}
		};
	}

	private void OnDownloadFinished(IDownloadToStream download)
	{
		try
		{
			_operations.Remove(download);
		}
		catch
		{
		}
	}

	public void StopAllDownloads()
	{
		foreach(var operation in _operations)
		{
			operation.Cancel();
		}
	}
}
