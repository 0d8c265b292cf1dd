/*
 * Implements two etag-based async operations on a single file. ETaggedFileCheck asks a file-check
 * factory about the URL and compares the online etag with the one in a local tag file, reporting
 * whether the local copy is up to date. ETaggedFileDownload buffers the URL in memory and, when
 * the file is available online, writes the data to localPath and the etag to tagPath. Both start
 * their work in the constructor and record a result or an exception in the factory callback. They
 * then set isFinished and invoke onFinish at most once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using Zenmetor.AsyncOperations;
using Zenmetor.AsyncOperations.Coroutines;
using Zenmetor.DownloadableFiles;
using UnityEngine;
using Zenmetor.AssetBundles;
using Zenmetor.AssetBundles.Internal;

namespace DynamicContent
{
	public class ETaggedFileCheck:IAsyncOperation, IAsyncFunc<IETaggedFileCheckResult>, IETaggedFileCheck
	{
		private string 									_url;
		private string 									_tagPath;
		private string 									_localPath;
		private Action<IETaggedFileCheck>				_onFinish;
		private IFileCheck								_fileCheckOperation;

		public ETaggedFileCheck(string url, string localPath, string tagPath, Action<IETaggedFileCheck> onFinish, Func<string, Action<IFileCheck>, IFileCheck> fileCheckFactory)
		{
			_url = url;
			_localPath = localPath;
			_tagPath = tagPath;
			_onFinish = onFinish;

			// The operation is kept only so that Cancel can reach it while the check is pending.
			_fileCheckOperation = fileCheckFactory(_url, OnCheckFinish);
		}

		public void OnCheckFinish(IFileCheck fileCheck)
		{
			try
			{
				// Clearing the reference makes any later Cancel do nothing once the check has
				// finished.
				_fileCheckOperation = null;

				string localTag = GetLocalEtag();
				// A local copy counts only when the tag file could be read and data exists at
				// _localPath.
				bool localExists = (localTag != null) && StorageManager.ExistsAtLocation(_localPath);
				bool isUpToDate = false;

				// Example: online Available, tag file "abc", data present and online etag "abc"
				// gives isUpToDate true; any mismatch still yields a result, just with isUpToDate
				// false.
				if(fileCheck.exception == null)
				{
					if(fileCheck.result.onlineStatus == FileStatus.Available &&
						localExists &&
						fileCheck.result.eTag == localTag)
					{
						isUpToDate = true;
					}
					
					result = new ETaggedFileCheckResult(fileCheck.result.onlineStatus, localExists, isUpToDate);
				}
				else
				{
					throw fileCheck.exception;//We want the common try/catch/finally here so we can safely dispose the stream.
				}
			}
			catch(System.Exception e)
			{
				result = null;
				exception = e;
			}
			finally
			{
				Finish();
			}
		}

		private void Finish()
		{
			// isFinished is set before the callback runs, so a callback that inspects this
			// operation sees it as finished.
			isFinished = true;

			if(_onFinish != null)
			{
				try
				{
					// Exceptions from the callback are swallowed, and the callback is cleared so
					// that it runs at most once.
					_onFinish(this);
				}
				catch {}
				finally
				{
					_onFinish = null;
				}
			}
		}

		private string GetLocalEtag()
		{
			try
			{
				// Any read failure, including a missing tag file, gives null, which the check
				// treats as no local copy.
				return File.ReadAllText(_tagPath);
			}
			catch
			{
				return null;
			}
		}

		#region IETaggedFileCheck

		public IETaggedFileCheckResult result{get;private set;}

		#endregion

		#region IAsyncOperation

		public bool isFinished{get;private set;}

		public void Cancel()
		{
			if(_fileCheckOperation != null)
			{
				_fileCheckOperation.Cancel();
			}
		}

		public System.Collections.IEnumerator GetEnumerator()
		{
			while(!isFinished)
			{
				yield return null;
			}
		}

		#endregion
		#region IAsyncFunc

		public System.Exception exception{get ; private set;}

		#endregion
	}

	public class ETaggedFileDownload:IAsyncOperation, IETaggedFileDownload
	{
		private string									_url;
		private string									_localPath;
		private Action<IETaggedFileDownload>			_onFinish;
		private IDownloadToStream						_downloadOperation;
		private string 									_tagPath;
		private MemoryStream							_stream;

		public ETaggedFileDownload(string url, string localPath, string tagPath, Action<IETaggedFileDownload> onFinish, Func<string, Stream, Action<IDownloadToStream>, IDownloadToStream> downloadToStreamFactory)
		{
			_url = url;
			_localPath = localPath;
			_onFinish = onFinish;
			_tagPath = tagPath;
			_stream = new MemoryStream();
			// The whole download is buffered in this memory stream before anything is written to
			// disk.
			_downloadOperation = downloadToStreamFactory(url, _stream, OnDownloadFinished);
		}

		public void OnDownloadFinished(IDownloadToStream downloadOperation)
		{
			try
			{
				_downloadOperation = null;
				if(downloadOperation.exception == null)
				{
					// A finished download that is not Available is turned into an exception, so it
					// goes through the same catch and finally as a failed download.
					if(downloadOperation.result.onlineStatus == FileStatus.Available)
					{
						CacheLocally(_stream, downloadOperation.result.eTag);
						exception = null;
					}
					else
					{
						throw new System.Exception("Tagged File Download Failed");
					}
				}
				else
				{
					throw downloadOperation.exception; //We want the common try/catch/finally here so we can safely dispose the stream.
				}
			}
			catch(System.Exception e)
			{
				exception = e;
			}
			finally
			{
				if(_stream != null)
				{
					// The buffer is disposed on success and on failure alike, before onFinish
					// runs.
					_stream.Dispose();
				}

				Finish();
			}
		}

		private string GetLocalEtag()
		{
			try
			{
				return File.ReadAllText(_tagPath);
			}
			catch
			{
				return null;
			}
		}

		private void CacheLocally(Stream stream, string eTag)
		{
			// Although we seek to the beginning of the stream, there are cases where the stream 
			// does not write from the beginning (assetbundles over 2gb) and we have to write it the hard way.
			stream.Seek(0, SeekOrigin.Begin);

			// The old tag is removed before the data is written, so if the write throws, no tag
			// file is left to match against the new or partial data.
			if(File.Exists(_tagPath))
				File.Delete(_tagPath);

			// The data is read back as one array sized by the stream length.
			byte[] data = new byte[stream.Length];
			stream.Read(data, 0, data.Length);
			StorageManager.WriteToLocation(_localPath, data);

			StorageManager.WriteToLocation(_localPath, data);
			// The tag is written last, so a tag file exists only after the data writes have
			// returned.
			File.WriteAllText(_tagPath, eTag);
		}

		#region IAsyncOperation

		public bool isFinished{get;private set;}

		public void Cancel()
		{
			if(_downloadOperation != null)
			{
				_downloadOperation.Cancel();
			}
		}

		public System.Collections.IEnumerator GetEnumerator()
		{
			while(!isFinished)
			{
				yield return null;
			}
		}

		#endregion

		#region IAsyncFunc

		public System.Exception exception{get ; private set;}

		#endregion

		private void Finish()
		{
			isFinished = true;

			if(_onFinish != null)
			{
				try
				{
					_onFinish(this);
				}
				catch {}
				finally
				{
					_onFinish = null;
				}
			}
		}
	}
}
