/*
 * Wraps an IPack, forwards every lookup and load to it, and reports lifecycle events. onLoad fires
 * from the constructor, and any exception it throws is swallowed. onUnload fires after the wrapped
 * pack has unloaded and receives the same flag.
 */
using System;
using Zenmetor.AssetBundles;
using Zenmetor.AsyncOperations;
using UnityEngine;

namespace DynamicContent
{
    public class ObservablePack : IBundle, IPack
    {
        private IPack _wrappedPack;
        private Action<IPack, bool> _onUnload;
        private Action<IPack> _onLoad;
        
        public ObservablePack(IPack wrappedPack, Action<IPack, bool> onUnload, Action<IPack> onLoad)
        {
            _wrappedPack = wrappedPack;
            _onLoad = onLoad;
            _onUnload = onUnload;
            try
            {
                _onLoad(this);
            }
            catch { }
        }
        public bool Contains(string name)
        {
            return _wrappedPack.Contains(name);
        }

        public T Load<T>(string name) where T : UnityEngine.Object
        {
            return _wrappedPack.Load<T>(name);
        }

        public T[] Load<T>() where T : UnityEngine.Object
        {
            return _wrappedPack.Load<T>();
        }

        public IAsyncFunc<IProgress, T> Load<T>(string name, Action<IAsyncFunc<IProgress, T>> onFinished) where T : UnityEngine.Object
        {
            return _wrappedPack.Load<T>(name, onFinished);
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            _wrappedPack.Unload(unloadAllLoadedObjects);
            // Unlike onLoad, an exception from onUnload reaches the caller, and the wrapped pack
            // has already unloaded by then.
            _onUnload(this, unloadAllLoadedObjects);
        }
    }
}
