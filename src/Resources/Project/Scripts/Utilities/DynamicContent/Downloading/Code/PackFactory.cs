/*
 * Shares one loaded pack among several holders by counting references. Each Produce hands out a
 * handle that raises the count, and each handle's Unload lowers it. Only the last Unload unloads
 * the wrapped pack and calls onUnload, and after that the count is set to -1 so further Produce
 * calls fail.
 */
using System;
using Zenmetor.AsyncOperations;
using UnityEngine;

namespace DynamicContent
{
	public class PackFactory: IPackFactory
	{
		private class SharedPack: Zenmetor.AssetBundles.IBundle, Zenmetor.AssetBundles.IPack
		{
			private readonly PackFactory _factory;
			private bool _isUnloaded;

			public SharedPack(PackFactory factory)
			{
				_factory = factory;
				// Counted at creation, so every handle must be unloaded once for the pack to be
				// released.
				++_factory._referenceCount;
			}

			public bool Contains(string name)
			{
				// Each access is rejected after this handle's own Unload, even while other handles
				// keep the pack loaded.
				if(_isUnloaded){throw new Exception("Pack was already unloaded");}
				return _factory._wrappedPack.Contains(name);
			}

			public T Load<T>(string name) where T: UnityEngine.Object
			{
				if(_isUnloaded){throw new Exception("Pack was already unloaded");}
				return _factory._wrappedPack.Load<T>(name);
			}

			public T[] Load<T>() where T: UnityEngine.Object
			{
				if(_isUnloaded){throw new Exception("Pack was already unloaded");}
				return _factory._wrappedPack.Load<T>();
			}

			public IAsyncFunc<Zenmetor.AssetBundles.IProgress, T> Load<T>(
				string name, Action<IAsyncFunc<Zenmetor.AssetBundles.IProgress, T>> onFinished) where T: UnityEngine.Object
			{
				if(_isUnloaded){throw new Exception("Pack was already unloaded");}
				return _factory._wrappedPack.Load(name, onFinished);
			}

			public void Unload(bool unloadAllLoadedObjects)
			{
				// The argument is checked before the unloaded flag, so a false argument throws
				// ArgumentException even on an unloaded handle.
				if (!unloadAllLoadedObjects)
					throw new ArgumentException("Unloading pack without unloading its resources is not supported");

				if(_isUnloaded){throw new Exception("Pack was already unloaded");}
				_isUnloaded = true;

				--_factory._referenceCount;
				// With two handles, the first Unload takes the count from 2 to 1 and returns, and
				// the second takes it to 0 and does the real unload.
				if (_factory._referenceCount != 0) {return;}

				_factory._wrappedPack.Unload(unloadAllLoadedObjects);
				_factory._onUnload();
				// A value of -1 marks the factory as spent; Produce checks for it.
				_factory._referenceCount = -1;
			}
		}

		private readonly Zenmetor.AssetBundles.IPack _wrappedPack;
		private readonly Action _onUnload;
		/// <summary>
		/// Number of live handles, or -1 once the wrapped pack has been unloaded.
		/// </summary>
		private int _referenceCount;

		public PackFactory(Zenmetor.AssetBundles.IPack wrappedPack, Action onUnload)
		{
			_wrappedPack = wrappedPack;
			_onUnload = onUnload;
		}

		public Zenmetor.AssetBundles.IPack Produce()
		{
			if(_referenceCount < 0){throw new Exception("Pack was already unloaded");}
			return new SharedPack(this);
		}
	}
}
