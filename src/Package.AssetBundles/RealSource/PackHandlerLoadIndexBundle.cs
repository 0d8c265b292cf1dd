using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Zenmetor.AsyncOperations;

namespace Zenmetor.AssetBundles.Internal
{
	// Loads a pack's index bundle (the bundle named as the pack), reads the pack's Index from it and unloads it again.
	public sealed class PackHandlerLoadIndexBundle : IAsyncFunc<IProgress, Index>
	{
		private string _packName;
		private Action<IAsyncFunc<IProgress, Index>> _onFinished;
		private IAsyncFunc<IProgress, IBundle> _loadBundleOperation;
		private IProgress _frozenProgress = new PresetProgress(0f);
		private bool _isCancelled;
		private bool _isFinished;
		private Exception _exception;
		private Index _index;

		public PackHandlerLoadIndexBundle(string packName, Func<string, IBundleHandler> bundleHandlerFactory, Action<IAsyncFunc<IProgress, Index>> onFinished)
		{
			if (packName == null)
			{
				throw new ArgumentNullException("Asset bundle pack name is null");
			}
			if (bundleHandlerFactory == null)
			{
				throw new ArgumentNullException("IBundleHandler factory is null");
			}
			_packName = packName;
			_onFinished = onFinished;
			try
			{
				IBundleHandler indexHandler = bundleHandlerFactory(packName);
				if (indexHandler == null)
				{
					throw new NullReferenceException("IBundleHandler from factory is null");
				}
				IAsyncFunc<IProgress, IBundle> operation = indexHandler.Load(OnIndexBundleLoaded);
				if (!_isFinished)
				{
					_loadBundleOperation = operation;
				}
			}
			catch (Exception e)
			{
				Helper.RaiseException(ref _exception, e);
				FinalizeOperation();
			}
		}

		private void OnIndexBundleLoaded(IAsyncFunc<IProgress, IBundle> loadBundleOperation)
		{
			IBundle bundle = loadBundleOperation.result;
			try
			{
				if (_isCancelled)
				{
					throw new AsyncOperationCancelledException();
				}
				if (loadBundleOperation.exception != null)
				{
					throw loadBundleOperation.exception;
				}
				if (bundle == null)
				{
					throw new NotSupportedException("IBundleHandler.Load both result and exception is null");
				}
				TextAsset indexAsset = bundle.Load<TextAsset>(_packName.ToLower() + RTUtils.indexAssetNameSuffix);
				using (MemoryStream stream = new MemoryStream(indexAsset.bytes))
				{
					_index = Index.LoadInstance(stream);
				}
			}
			catch (Exception e)
			{
				Helper.RaiseException(ref _exception, e);
			}
			finally
			{
				if (bundle != null)
				{
					try
					{
						bundle.Unload(true);
					}
					catch (Exception e)
					{
						Helper.RaiseException(ref _exception, e);
					}
				}
				_frozenProgress = new PresetProgress(1f);
				FinalizeOperation();
			}
		}

		private void FinalizeOperation()
		{
			if (!_isFinished)
			{
				_isFinished = true;
				_loadBundleOperation = null;
				Action<IAsyncFunc<IProgress, Index>> onFinished = _onFinished;
				_onFinished = null;
				if (onFinished != null)
				{
					onFinished.IterateOverInvocationList(this);
				}
			}
		}

		void IAsyncOperation.Cancel()
		{
			if (!_isFinished && !_isCancelled)
			{
				_isCancelled = true;
				if (_loadBundleOperation != null)
				{
					_loadBundleOperation.Cancel();
				}
			}
		}

		IEnumerator IAsyncOperation.GetEnumerator()
		{
			while (!_isFinished)
			{
				yield return null;
			}
		}

		bool IAsyncOperation.isFinished
		{
			get { return _isFinished; }
		}

		Exception IAsyncOperation.exception
		{
			get { return _exception; }
		}

		IProgress IAsyncFunc<IProgress, Index>.progress
		{
			get { return _loadBundleOperation != null ? _loadBundleOperation.progress : _frozenProgress; }
		}

		Index IAsyncFunc<IProgress, Index>.result
		{
			get { return _index; }
		}

		public override string ToString()
		{
			return Helper.DumpToString(this, new Dictionary<string, object> { { "packName", _packName } });
		}
	}
}
