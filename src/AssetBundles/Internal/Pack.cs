/*
 * Presents several bundles as one: a dictionary maps each asset name to the bundle holding it, and
 * every IBundle call is routed to that bundle. Lookup keys are the name with backslashes turned
 * into slashes and lowercased, so dictionary keys must already be in that form. The inner bundle
 * receives the name as given. Several keys may point at the same bundle, so bulk load and unload
 * visit each distinct bundle once. After Unload, every member throws NotSupportedException.
 */
using System;
using System.Collections.Generic;
using Zenmetor.AsyncOperations;

namespace Zenmetor.AssetBundles.Internal {
    public sealed class Pack : IBundle, IPack {
        public Pack(IDictionary<string, IBundle> dist) {
            if (dist == null) { throw new ArgumentNullException("Distribution is null"); }
            _dist = dist;
        }

        bool IBundle.Contains(string name) {
            // These guards come first in every member, so an unloaded pack fails before the name
            // is checked.
            if (_isUnloaded) { throw new NotSupportedException("Asset bundle pack is unloaded"); }
            if (name == null) { throw new ArgumentNullException("Asset name is null"); }
            
            var normalName = name.Replace('\\', '/').ToLower();
            // A name missing from the map returns false without asking any bundle.
            var result = _dist.ContainsKey(normalName) && _dist[normalName].Contains(name);
            return result;
        }

        T IBundle.Load<T>(string name) {
            if (_isUnloaded) { throw new NotSupportedException("Asset bundle pack is unloaded"); }
            if (name == null) { throw new ArgumentNullException("Asset name is null"); }
            
            var normalName = name.Replace('\\', '/').ToLower();
            if (!_dist.ContainsKey(normalName)) { throw new Exception("Not found asset " + name); }

            var result = _dist[normalName].Load<T>(name);
            return result;
        }

        T[] IBundle.Load<T>() {
            if (_isUnloaded) { throw new NotSupportedException("Asset bundle pack is unloaded"); }

            var result = new List<T>();
            var bundleUniqueList = new List<IBundle>();
            // The assets of each distinct bundle are appended once, in dictionary enumeration
            // order.
            foreach (var bundle in _dist.Values) {
                if (!bundleUniqueList.Contains(bundle)) { bundleUniqueList.Add(bundle); result.AddRange(bundle.Load<T>()); }
            }
            return result.ToArray();
        }

        IAsyncFunc<IProgress, T> IBundle.Load<T>(string name, Action<IAsyncFunc<IProgress, T>> onFinished) {
            if (_isUnloaded) { throw new NotSupportedException("Asset bundle pack is unloaded"); }
            if (name == null) { throw new ArgumentNullException("Asset name is null"); }
            
            IAsyncFunc<IProgress, T> result;
            var normalName = name.Replace('\\', '/').ToLower();
            if (_dist.ContainsKey(normalName)) {
                result = _dist[normalName].Load<T>(name, onFinished);
            } else {
                // A missing name yields an already-failed operation. It has no coroutine starter
                // and no delay, so it finishes in its constructor, and onFinished runs before this
                // method returns.
                result = new PresetAsyncFunc<IProgress, T>(progress => new PresetProgress(progress), default(T), new Exception("Not found asset " + name), null, null, onFinished);
            }
            return result;
        }

        void IBundle.Unload(bool unloadAllLoadedObjects) {
            if (_isUnloaded) { throw new NotSupportedException("Asset bundle pack is unloaded"); }

            var bundleUniqueList = new List<IBundle>();
            foreach (var bundle in _dist.Values) {
                if (!bundleUniqueList.Contains(bundle)) { bundleUniqueList.Add(bundle); }
            }

            // Every distinct bundle is unloaded even if earlier ones throw. The pack is marked
            // unloaded before the collected errors are thrown as one aggregate, so a failed Unload
            // cannot be retried.
            var bundleExceptionList = new List<Exception>(bundleUniqueList.Count);
            foreach (var bundle in bundleUniqueList) {
                try {
                    bundle.Unload(unloadAllLoadedObjects);
                } catch (Exception e) {
                    bundleExceptionList.Add(e);
                }
            }
            
            _dist = null;
            _isUnloaded = true;

            if (bundleExceptionList.Count > 0) {
                Exception exception = null;
                Helper.AggregateException(ref exception, bundleExceptionList);
                throw exception;
            }
        }

        public override string ToString() {
            return Helper.DumpToString(this, null);
        }

        ///////////////////////////////////////////////////////////

        private sealed class Logger : LoggerSingleton<Logger> {
            public Logger() : base() { SetLoggerName("Package.AssetBundles.Bundles.Pack"); }
        }

        private IDictionary<string, IBundle> _dist;
        
        private bool _isUnloaded;
    }
}
