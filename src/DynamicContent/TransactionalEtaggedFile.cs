/*
 * Serializable record of one file in a transaction: its URL, its final local and tag paths, and
 * its temporary file and tag paths. The parameterless constructor lets serializers such as
 * XmlSerializer create instances.
 */
using System;
using System.Xml.Serialization;
using Zenmetor.AsyncOperations.Coroutines;
using Zenmetor.DownloadableFiles;

namespace DynamicContent
{
    [Serializable]
    public class TransactionItem
    {
        public string url;
        public string localPath;
        public string tagPath;
        public string tempPath;
        public string tempTagPath;

        public TransactionItem(){}

        public TransactionItem(string url, string localPath, string tagPath, string tempPath, string tempTagPath)
        {
            this.url = url;
            this.localPath = localPath;
            this.tagPath = tagPath;
            this.tempPath = tempPath;
            this.tempTagPath = tempTagPath;
        }
    }
}
