/*
 * Runs a local check on each given pack URL. Once every check has reported, it loads the packs
 * whose state was Ready as one pack list and then finishes once. It finishes with the load's
 * exception if the load fails. With no URLs, or none Ready, it succeeds without loading.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using Zenmetor.AsyncOperations;
using Zenmetor.AssetBundles;
using UnityEngine;

namespace DynamicContent {
	public class LoadAllReadyPacks : IAsyncOperation, ILoadAllReadyPacks {
		readonly Func<string, ISharedPackHandler> _sharedPackHandlerFactory;
		Func<IList<string>, IPackListHandler> _packListHandlerFactory;
		Action<ILoadAllReadyPacks> _onFinish;
		IAsyncOperation _currentOperation;

		List<string> urlsToLoad = new List<string>();

		int _operationsLeft;
		bool _wasCanceled = false;

		public LoadAllReadyPacks(IList<string> urls, Func<string, ISharedPackHandler> sharedPackHandlerFactory, Func<IList<string>, IPackListHandler> packListHandlerFactory, Action<ILoadAllReadyPacks> onFinish) {
			this._sharedPackHandlerFactory = sharedPackHandlerFactory;
			this._packListHandlerFactory = packListHandlerFactory;
			this._onFinish = onFinish;

			this._operationsLeft = urls.Count;

			// With no URLs, onFinish runs before the constructor returns.
			if (urls.Count == 0) {
				Succeed();
			}

			foreach (string url in urls) {
				// The copy is captured so each callback reports its own URL.
				string localUrl = url;
				_sharedPackHandlerFactory(url).UnsafeSharedPackLocalCheck((check) => {
					OnIndividualUrlFinished(localUrl, check);
				});
			}
		}

		private void OnIndividualUrlFinished(string url, IUnsafeSharedPackLocalCheck operation) {
			_operationsLeft--;

			// A check with a null result counts as not ready.
			if (operation.result != null && operation.result.state == SharedPackState.Ready) {
				urlsToLoad.Add(url);
			}

			// The load starts only after the last check arrives, so urlsToLoad is complete.
			if (_operationsLeft == 0) {
				if (urlsToLoad.Count > 0) {
					this._packListHandlerFactory(urlsToLoad).Load(OnLoadFinished);
				} else {
					Succeed();
				}
			}
		}

		private void OnLoadFinished(IAsyncFunc<IProgress, IList<IPack>> load) {
			if (load.exception == null) {
				Succeed();
			} else {
				Fail(load.exception);
			}
		}

		private void Fail(Exception exception) {
			Finalize(exception);
		}

		private void Succeed() {
			Finalize(null);
		}

		private void Finalize(Exception exception) {
			// exception and isFinished are set before onFinish runs, so the callback sees the
			// final state.
			this.exception = exception;
			isFinished = true;

			_currentOperation = null;
			if (_onFinish != null) {
				_onFinish(this);
			}
		}

		/*
		 * IAsyncOperation implementation
		 */
		public bool isFinished {
			get;
			private set;
		}

		public void Cancel() {
			if (!_wasCanceled && _currentOperation != null) {
				_currentOperation.Cancel();
			}

			_wasCanceled = true;
		}

		public IEnumerator GetEnumerator() {
			// Yields once per step until finished, so a coroutine can wait on this operation.
			while (!isFinished) {
				yield return null;
			}
		}

		public Exception exception {
			get;
			private set;
		}
	}
}
