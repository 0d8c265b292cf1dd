/*
 * Decides whether the running version is up to date, deprecated or obsolete from an XML document
 * downloaded at construction, and saves that verdict in a lock file under persistent data. When
 * the document is available, version nodes are matched against currentVersion, the update URL is
 * read and the verdict is saved. When the document is not available or the download fails, a saved
 * verdict for the same version is reused instead. The outcome goes to result or exception; then
 * the stream is disposed, isFinished is set and onFinish is called.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using Zenmetor.AsyncOperations;
using Zenmetor.DownloadableFiles;

namespace DynamicContent
{
	public class OldForcedUpdate:IAsyncOperation, IAsyncFunc<IForcedUpdateResult>, IForcedUpdate
	{
		string _lockFilePath;
		string _version;
		Action<IForcedUpdate> _onFinish;
		Stream _xmlStream;
		IDownloadToStream _downloadOperation;
		
		public OldForcedUpdate(string url, string currentVersion, 
			                Func<string, Stream,Action<IDownloadToStream>, IDownloadToStream> downloadFactory,
		                    Action<IForcedUpdate> onFinish)
		{
			_version = currentVersion;
			_onFinish = onFinish;
			// The single lock file serves every version; CheckLockFile ignores it unless its saved
			// version matches.
			_lockFilePath = Path.Combine(StorageManager.PersistentDataPath, "fucache.dat");

			_xmlStream = new MemoryStream();
			_downloadOperation = downloadFactory(url, _xmlStream, OnDownloadFinish);
		}

		private void OnDownloadFinish(IDownloadToStream downloadOperation)
		{
			try
			{
				if(downloadOperation.exception == null)
				{
					if(downloadOperation.result.onlineStatus == FileStatus.Available)
					{
						// The XML is read as UTF-8 from the result's downloadedData.
						StreamReader reader = new StreamReader(downloadOperation.result.downloadedData, Encoding.UTF8);				
						var doc = new XmlDocument();
						// A null resolver stops the parser from fetching external resources that
						// the document refers to.
						doc.XmlResolver = null;
						doc.LoadXml(reader.ReadToEnd());
						// The expected layout is a forced_update root holding obsolete_version and
						// deprecated_version elements, each with a version attribute.
						var obsoleteNodes = doc.SelectNodes("forced_update/obsolete_version");
						var deprecatedVersions = doc.SelectNodes("forced_update/deprecated_version");

						ForcedUpdateStatus status = ForcedUpdateStatus.UptoDate;
						foreach(XmlNode versionNode in deprecatedVersions)
						{
							// Only an exact string match counts and versions are not ordered, so
							// listing 1.2 as deprecated has no effect on 1.1.
							if(_version.CompareTo(versionNode.Attributes["version"].Value) == 0)
							{
								status = ForcedUpdateStatus.Deprecated;
								break;
							}
						}

						// Obsolete is checked after deprecated and overrides it: a version listed
						// in both lists ends up Obsolete.
						foreach(XmlNode versionNode in obsoleteNodes)
						{
							if(_version.CompareTo(versionNode.Attributes["version"].Value) == 0)
							{
								status = ForcedUpdateStatus.Obsolete;
								break;
							}
						}

						// A missing update_url node or url attribute leaves url null instead of
						// failing the whole check.
						string url = null;
						try
						{
							var updateURLNode = doc.SelectNodes("forced_update/update_url");
							url = updateURLNode.Item(0).Attributes["url"].Value;
						}
						catch
						{
						}

						LockFileData lockFileData = new LockFileData();
						lockFileData.updateUrl = url;
						lockFileData.version = _version;
						lockFileData.status = status;

                        StorageManager.WriteXmlToLocation(_lockFilePath, lockFileData);
                        StorageManager.SetNoBackUpFlagForLocation(_lockFilePath, true);

						result = new ForcedUpdateResult(url, downloadOperation.result.onlineStatus, status);
					}
					else //Assume status uptodate unless proved otherwise.
					{
						LockFileData lockFileData = CheckLockFile(_version);
						if( lockFileData != null)
						{
							result = new ForcedUpdateResult(lockFileData.updateUrl, downloadOperation.result.onlineStatus, lockFileData.status);
							exception = null;
						}
						else
						{
							// Unlike the failed-download branch, a missing saved verdict here
							// yields a null status rather than UptoDate.
							result =new ForcedUpdateResult(null, downloadOperation.result.onlineStatus, null);
						}
					}

				}
				else
				{
					// When the download itself failed, the online status is null; with no matching
					// saved verdict the version is assumed UptoDate.
					LockFileData lockFileData = CheckLockFile(_version);
					if( lockFileData != null)
					{
						result = new ForcedUpdateResult(lockFileData.updateUrl, null, lockFileData.status);
						exception = null;
					}
					else
					{
						result =new ForcedUpdateResult(null, null, ForcedUpdateStatus.UptoDate);
					}
				}
			}
			catch(System.Exception e)
			{
				result = null;
				exception = e;
			}
			finally  //We want the common try/catch/finally so we can safely dispose the stream.
			{
				_xmlStream.Dispose();
				OnFinish();
			}
		}

		private void OnFinish()
		{
			isFinished = true;

			if(_onFinish != null)
			{
				try
				{
					_onFinish(this);
				}
				catch
				{
				}
			}
			// The callback is cleared after the call, so onFinish runs at most once even if it
			// throws.
			_onFinish = null;
		}
		
		private LockFileData CheckLockFile(string currentVersion)
		{
			try
			{
                var lockFileData = StorageManager.ReadXmlFromLocation<LockFileData>(_lockFilePath);
				// Saved data for a different version is ignored, and read errors, including a
				// missing file, also give null.
				if(lockFileData != null && lockFileData.version == currentVersion)
				{
					return lockFileData;
				}
				else
				{
					return null;
				}
			}
			catch
			{
				return null;
			}
		}

		#region IForcedUpdate

		public IForcedUpdateResult result{get;private set;}

		#endregion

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
	}
}
