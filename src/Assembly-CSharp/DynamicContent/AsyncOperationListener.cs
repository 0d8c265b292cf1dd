/*
 * Starts an asynchronous operation through a supplied factory, passing its own OnFinish as the
 * completion callback. When the operation reports completion, it raises onFinish with the listener
 * itself rather than the operation, so subscribers can read the listener's state.
 */
using Zenmetor.AsyncOperations;
using System;
using UnityEngine;

namespace DynamicContent
{
	public class AsyncOperationListener<TOperation> where TOperation : IAsyncOperation
	{
		private Func<Action<TOperation>, TOperation> _operationFactory;
		/// <summary>
		/// Starts as an empty delegate so OnFinish can invoke it even when no subscribers are
		/// attached.
		/// </summary>
		public Action<object> onFinish = delegate(object op)
		{
		};

		public TOperation wrappedOperation
		{
			get;
			private set;
		}

		public AsyncOperationListener(Func<Action<TOperation>, TOperation> operationFactory)
		{
			this._operationFactory = operationFactory;
		}

		public void StartOperation()
		{
			this.wrappedOperation = this._operationFactory.Invoke(new Action<TOperation>(this.OnFinish));
		}

		private void OnFinish(TOperation operation)
		{
			this.onFinish((object)this);
		}
	}
}
