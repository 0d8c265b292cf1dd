/*
 * Adapts a UnityEngine.AssetBundle to IBundle, keeping a coroutine starter only for asynchronous
 * asset loads. Synchronous lookups turn backslashes into slashes and lowercase the name before
 * asking the bundle. After Unload, the Unity bundle is released and the references are dropped.
 * From then on every member, including a second Unload, throws NotSupportedException.
 */
using System;
using Zenmetor.AsyncOperations;
using Zenmetor.AsyncOperations.Coroutines;
using UnityEngine;

namespace Zenmetor.AssetBundles.Internal {
	public sealed class RealBundle : IBundle {
        public RealBundle(AssetBundle assetBundle, ICoroutineStarter coroutineStarter) {
            if (assetBundle == null) { throw new ArgumentNullException("AssetBundle is null"); }
            if (coroutineStarter == null) { throw new ArgumentNullException("ICoroutineStarter is null"); }

            _assetBundle = assetBundle;
            _coroutineStarter = coroutineStarter;
            _isUnloaded = false;
        }

        ///////////////////////////////////////////////////////////

        #region Members_IBundle

        bool IBundle.Contains(string name) {
            if (_isUnloaded) { throw new NotSupportedException("Asset bundle is unloaded"); }
            if (name == null) { throw new ArgumentNullException("Asset name is null"); }
            
            var result = _assetBundle.Contains(name.Replace('\\', '/').ToLower()); // NOTE: .ToLower is workaround for "unity assert bundles are lower case only" case
            return result;
        }
        
        T IBundle.Load<T>(string name) {
            if (_isUnloaded) { throw new NotSupportedException("Asset bundle is unloaded"); }
            if (name == null) { throw new ArgumentNullException("Asset name is null"); }
            
            var result = (T)(object)_assetBundle.Load(name.Replace('\\', '/').ToLower(), typeof(T)); // NOTE: .ToLower is workaround for "unity assert bundles are lower case only" case
            // Comparing as UnityEngine.Object uses Unity's overloaded equality, so a missing asset
            // becomes an exception instead of a null return.
            if ((UnityEngine.Object)(object)result == null) { throw new Exception("Not found asset " + name); }
            return result;
        }

        T[] IBundle.Load<T>() {
            if (_isUnloaded) { throw new NotSupportedException("Asset bundle is unloaded"); }
            
            // Loads every asset of type T and copies each one into a T array, since LoadAll
            // returns UnityEngine.Object[]. An element that is not a T throws
            // InvalidCastException.
            var result = _assetBundle.LoadAll(typeof(T));

            var result1 = new T[result.Length];
            for (var i = 0; i < result.Length; i++) { result1[i] = (T)(object)result[i]; }
            return result1;
        }

        IAsyncFunc<IProgress, T> IBundle.Load<T>(string name, Action<IAsyncFunc<IProgress, T>> onFinished) {
            if (_isUnloaded) { throw new NotSupportedException("Asset bundle is unloaded"); }
            if (name == null) { throw new ArgumentNullException("Asset name is null"); }
            
            // The name is handed over as given, together with the Unity bundle and the coroutine
            // starter this bundle holds.
            var result = new RealBundleLoadAsset<T>(name, _assetBundle, _coroutineStarter, onFinished);
            return result; 
        }

        void IBundle.Unload(bool unloadAllLoadedObjects) {
            if (_isUnloaded) { throw new NotSupportedException("Asset bundle is unloaded"); }
            
            // The Unity bundle is unloaded first. If that throws, the flag stays false and the
            // references are kept.
            _assetBundle.Unload(unloadAllLoadedObjects);
            _assetBundle = null;
            _coroutineStarter = null;
            
            _isUnloaded = true;
        }

        #endregion

        ///////////////////////////////////////////////////////////

        public override string ToString() {
            return Helper.DumpToString(this, null);
        }
        
        private sealed class Logger : LoggerSingleton<Logger> {
            public Logger() : base() { SetLoggerName("Package.AssetBundles.Bundles.RealBundle"); }
        }

        private AssetBundle _assetBundle;
        
        private ICoroutineStarter _coroutineStarter;

        private bool _isUnloaded;
	}
}
