/*
 * A loaded bundle: check for a name, load one or all assets of type T directly, load one
 * asynchronously with progress, and Unload.
 */
using System;
using UnityEngine;
using Zenmetor.AsyncOperations;
using Object = UnityEngine.Object;

namespace Zenmetor.AssetBundles
{
	public interface IBundle
	{
		bool Contains (string name);
		T Load<T> (string name) where T : Object;
		T[] Load<T> () where T : Object;

		IAsyncFunc<IProgress, T> Load<T> (string name, Action<IAsyncFunc<IProgress, T>> onFinished) where T : Object;
		void Unload (bool unloadAllLoadedObjects);
	}
}
