/*
 * Adds deferred cleanup to a local bundle repository: CleanUp writes the full paths of unwanted
 * .unity3d bundles into a list file in the repository folder, and the next instance built on that
 * folder deletes them in its constructor before creating the inner repository through the factory.
 * All other members forward to that inner repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;

using Zenmetor.AssetBundles;
using Zenmetor.AsyncOperations;
using UnityEngine;

namespace DynamicContent
{
    public class CleanableLocalRepository : ILocalRepository, ICleanableLocalRepository
    {
        private const string _filename = "SlatedForDeletion.txt";

        private readonly string _path;
        
        private readonly ILocalRepository _localRepository;

        public CleanableLocalRepository(string path, Func<string, ILocalRepository> repositoryFactory)
        {
            _path = path;
            
            // Runs before the factory call, so slated files are gone before the inner repository
            // is created on this path; if reading the list throws, the list file is still removed
            // but the exception leaves the constructor.
            DeleteSlatedForRemovalFiles();

            _localRepository = repositoryFactory(path);
        }
        
        public string path { get { return _localRepository.path; } }
        
        public ILocalCheckResult Check(string bundleName)
        {
            return _localRepository.Check(bundleName);
        }

        public IBundle Load(string bundleName)
        {
            return _localRepository.Load(bundleName);
        }

        public IAsyncAction<IProgress> Cache(string bundleName, Action<IAsyncAction<IProgress>> onFinished)
        {
            return _localRepository.Cache(bundleName, onFinished);
        }

        public IAsyncAction<IProgress> Decompress(string bundleName, Action<IAsyncAction<IProgress>> onFinished)
        {
            return _localRepository.Decompress(bundleName, onFinished);
        }

        public IEnumerable<string> CleanUp(IEnumerable<string> bundlesToKeep)
        {
            IEnumerable<string> bundlesToDelete = null;
            
            try
            {
                var toKeep = bundlesToKeep;
                
                // File names are compared with the default case-sensitive string comparison, and
                // Except also drops duplicates; for a folder holding a.unity3d and b.unity3d with
                // keep list ["a.unity3d"], the list file gets the full path of b.unity3d and
                // "b.unity3d" is returned.
                bundlesToDelete = Directory.GetFiles(_path, "*.unity3d")
                                           .Select(bundlePath => Path.GetFileName(bundlePath))
                                           .Except(toKeep);

                var sb = new StringBuilder();
                foreach (var file in bundlesToDelete)
                {
                    sb.AppendLine(Path.Combine(_path, file));
                }

                File.WriteAllText(toDeleteListPath, sb.ToString());
            }
            catch (Exception)
            {}

            // Every error is swallowed; if listing the folder throws, or a null keep list makes
            // Except throw, an empty list is returned. Otherwise the lazy query comes back, so
            // each enumeration by the caller lists the folder again.
            return bundlesToDelete ?? new List<string>();
        }

        private string toDeleteListPath { get { return Path.Combine(_path, _filename); } }
        
        private void DeleteSlatedForRemovalFiles()
        {
            try
            {
                if (File.Exists(toDeleteListPath))
                {
                    var files = File.ReadAllLines(toDeleteListPath);
                    
                    foreach (var path in files)
                    {
                        try
                        {
                            File.Delete(path);
                        }
                        catch (Exception e)
                        {
                            Debug.LogError(e);
                        }
                    }
                }
            }
            finally
            {
                try
                {
                    if (File.Exists(toDeleteListPath))
                    {
                        File.Delete(toDeleteListPath);
                    }
                }
                catch (Exception) {}
            }
        }
    }
}
