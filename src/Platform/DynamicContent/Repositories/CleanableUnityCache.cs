/*
 * Wraps a Unity cache made once by the supplied factory, forwarding Check and Load to it, and adds
 * CleanUp, which acts through Unity's global Caching settings rather than through the wrapped
 * cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Zenmetor.AssetBundles;
using UnityEngine;
using Caching = UnityEngine.Caching;
using Zenmetor.AsyncOperations;

namespace DynamicContent
{
    public class CleanableUnityCache : IUnityCache, ICleanableUnityCache
    {
        private readonly IUnityCache _cache;

        public CleanableUnityCache(Func<IUnityCache> unityCacheFactory)
        {
            _cache = unityCacheFactory();
        }

        public bool Check(string bundleName)
        {
            return _cache.Check(bundleName);
        }

        public IAsyncFunc<IProgress, IBundle> Load(string bundleName, Action<IAsyncFunc<IProgress, IBundle>> onFinished)
        {
            return _cache.Load(bundleName, onFinished);
        }

        public void CleanUp(IEnumerable<string> bundlesToDelete)
        {
            var oldValue = Caching.expirationDelay;
            Caching.expirationDelay = 1;
            
            foreach (var bundle in from bundle in bundlesToDelete select "file:///" + bundle)
            {
                Caching.MarkAsUsed(bundle, 0);
            }

            Caching.expirationDelay = oldValue;
        }
    }
}
