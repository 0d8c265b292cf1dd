/*
 * Generic delegates that create shared operations, their wrappers and their queue items, plus the
 * queue item contract that is later given an operation factory.
 */
using System;
using Zenmetor.AssetBundles;
using Zenmetor.AsyncOperations;


namespace DynamicContent.SharedOperations
{
	public delegate TOperation OperationFactory<TOperation>(Action<TOperation> operationFinishedCallback);
	/// <summary>
	/// The constraint makes a wrapper both an ISharedOperationWrapper and the operation type it
	/// wraps, so it can stand in for that operation.
	/// </summary>
	public delegate TWrapper WrapperFactory<TOperation, TWrapper>(TOperation wrappedOperation, Action<ISharedOperationWrapper> wrapperCanceledCallback, Action<TOperation> wrapperFinishedCallback) where TOperation : IAsyncOperation where TWrapper : ISharedOperationWrapper, TOperation;
	public delegate TQueueItem ISharedOperationQueueItemFactory<TOperation, TQueueItem>(Action<TOperation> onFinishedCallback) where TOperation : class, IAsyncOperation where TQueueItem : ISharedOperationQueueItem<TOperation>, TOperation;

	public interface ISharedOperationQueueItem<TOperation> where TOperation : IAsyncOperation
	{
		void SetWrapper(OperationFactory<TOperation> factory);
	}
}
