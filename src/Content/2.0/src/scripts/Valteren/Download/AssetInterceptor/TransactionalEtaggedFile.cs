/*
 * Downloads several etagged files into a per-transaction temporary directory, then copies them
 * together into their final locations. AddFileToTransaction is a coroutine that downloads one URL
 * to a temp file and a temp tag file and records the item; GetDownloadedData reads a temp file
 * back. FinalizeTransaction first writes the item list to a transaction file, then copies each
 * file and tag into place and deletes the temporaries. Because the list is saved before copying,
 * constructing an instance with the same transaction ID replays the copies from a leftover
 * transaction file and then removes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Zenmetor.AsyncOperations;
using Zenmetor.AsyncOperations.Coroutines;

namespace DynamicContent
{
	/// <summary>
	/// XML-serialized record of one file: its source URL, its final data and tag paths, and their
	/// temporary counterparts.
	/// </summary>
	[XmlRoot("data")]
	public class TransactionItem
	{
		/// <summary>
		/// XmlSerializer needs a public parameterless constructor to rebuild items during restore.
		/// </summary>
		public TransactionItem() { }
		public TransactionItem(string url, string localPath, string tagPath, string tempPath, string tempTagPath)
		{
			this.url = url;
			this.localPath = localPath;
			this.tagPath = tagPath;
			this.tempPath = tempPath;
			this.tempTagPath = tempTagPath;
		}

		[XmlElement("URL")]
		public string	url			{get;set;}
		[XmlElement("LocalPath")]
		public string	localPath	{get;set;}
		[XmlElement("TagPath")]
		public string	tagPath		{get;set;}
		[XmlElement("TempPath")]
		public string	tempPath	{get;set;}
		[XmlElement("TempTagPath")]
		public string	tempTagPath	{get;set;}
	}

	public class TransactionalEtaggedFiles
	{
		public TransactionalEtaggedFiles(string transactionID, Func<string,string,string,Action<IETaggedFileDownload>, IETaggedFileDownload> fileDownloadFactory)
		{
			_transactionID = transactionID;
			_fileDownloadFactory = fileDownloadFactory;

			// Restore runs in the constructor, so an interrupted finalize is completed before any
			// new files are added.
			TryRestore();
		}

		private void TryRestore()
		{
			// Any failure while restoring deletes the transaction file, so a broken transaction is
			// not replayed again.
			try
			{
				if(File.Exists(transactionFile))
				{
					List<TransactionItem> items = null;
					using(Stream stream = File.Open(transactionFile, FileMode.Open))
					{
						XmlSerializer _serializer = new XmlSerializer(typeof(List<TransactionItem>));
						items = (_serializer.Deserialize(stream)) as List<TransactionItem>;

						FinalizeImplementation(items);
						CleanUp(items);
					}
				}
			}
			catch { if(File.Exists(transactionFile)) { File.Delete(transactionFile); } }
		}

		private string transactionFile
		{
			get { return Path.Combine(transactionDirectory, "TransactionFile.xml"); }
		}

		private string transactionDirectory
		{
			get { return Path.Combine(StorageManager.TemporaryCachePath, _transactionID); }
		}

		public IEnumerator AddFileToTransaction(string url, string localPath, string tagPath)
		{
			// A duplicate URL sets exception and ends the coroutine without downloading anything.
			if(_transactionItemsHelper.ContainsKey(url))
			{
				exception = new Exception(string.Format("URL {0} already present in transaction", url));
				yield break;
			}

			Directory.CreateDirectory(transactionDirectory);
			// The temp file takes the final file's name, so a localPath of data/a.bin gives a.bin
			// in the transaction directory and the tag a.bin.tempTag.
			string tempPath = Path.Combine(transactionDirectory, Path.GetFileName(localPath));
			string tempTagPath = tempPath + ".tempTag";
			// No callback is passed here, because the coroutine polls isFinished once per frame.
			IETaggedFileDownload fileDownload = _fileDownloadFactory(url, tempPath, tempTagPath, null);

			while(!fileDownload.isFinished)
			{
				yield return null;
			}

			// Only successful downloads are recorded; a failure sets exception, and later
			// successes do not clear it.
			if(fileDownload.exception == null)
			{
				TransactionItem item = new TransactionItem(url, localPath, tagPath, tempPath, tempTagPath);
				_transactionItemsHelper[url] = item;
				_transactionItems.Add(item);
			}
			else
			{
				exception = fileDownload.exception;
				yield break;
			}
		}

		public Stream GetDownloadedData(string url)
		{
			// The dictionary indexer throws KeyNotFoundException for a URL that was never
			// successfully added.
			TransactionItem item = _transactionItemsHelper[url];
			byte[] fileBuffer = StorageManager.ReadFromLocation(item.tempPath);

			return new MemoryStream(fileBuffer);
		}

		public void FinalizeTransaction()
		{
			// With no items, nothing is written, copied or deleted.
			if(_transactionItems.Count > 0)
			{
				Directory.CreateDirectory(transactionDirectory);

				// The list is serialized as List<TransactionItem>, the same type that TryRestore
				// deserializes.
				XmlSerializer serializer = new XmlSerializer(_transactionItems.GetType());
				using (XmlWriter writer = XmlWriter.Create(transactionFile))
				{
					serializer.Serialize(writer, _transactionItems);
				}

				// The transaction file is written before copying begins, so TryRestore can replay
				// copies interrupted part-way.
				FinalizeImplementation(_transactionItems);
				CleanUp(_transactionItems);
			}
		}

		private void FinalizeImplementation(IList<TransactionItem> items)
		{
			foreach(var item in items)
			{
				var currentItem = item;

				Directory.CreateDirectory(Path.GetDirectoryName(currentItem.localPath));
				Directory.CreateDirectory(Path.GetDirectoryName(currentItem.tagPath));

				StorageManager.Copy(currentItem.tempPath, currentItem.localPath);
				File.Copy(currentItem.tempTagPath, currentItem.tagPath, true);
			}
		}

		private void CleanUp(IList<TransactionItem> items)
		{
			// The transaction file is deleted first and the temporaries after it; errors while
			// deleting an item's temporaries are ignored.
			if(File.Exists(transactionFile))
			{
				File.Delete(transactionFile);
			}

			foreach(var item in items)
			{
				try
				{
					var currentItem = item; 
					StorageManager.DeleteFromLocation(currentItem.tempPath);
					File.Delete(currentItem.tempTagPath);
				}catch{}
			}

			if(Directory.Exists(transactionDirectory))
			{
				// Directory.Delete without the recursive flag removes only an empty directory and
				// throws if any files remain.
				Directory.Delete(transactionDirectory);
			}
		}

		public Exception exception;
		private string _transactionID;
		private Func<string,string,string,Action<IETaggedFileDownload>, IETaggedFileDownload> _fileDownloadFactory;
		private IDictionary<string, TransactionItem> _transactionItemsHelper = new Dictionary<string, TransactionItem>();
		private List<TransactionItem> _transactionItems = new List<TransactionItem>();
	}
}
