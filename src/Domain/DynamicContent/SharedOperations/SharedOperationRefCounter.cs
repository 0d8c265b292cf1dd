/*
 * Contract that hands out per-caller wrappers bound to each user callback around one real
 * operation.
 */
using System;
using Zenmetor.AsyncOperations;


namespace DynamicContent.SharedOperations
{
	/// <summary>
	/// The factory gets separate callbacks for the operation finishing and for cancel being
	/// invoked.
	/// </summary>
	public delegate IOperationRefCounter<TOperation> IOperationRefCounterFactory<TOperation>(Action<TOperation> operationFinishedCallback, Action<TOperation> operationCancelInvokedCallback) where TOperation : IAsyncOperation;

	public interface IOperationRefCounter<TOperation> where TOperation : IAsyncOperation
	{
		TOperation GetWrapper(Action<TOperation> userCallback);
		TOperation realOperation { get; }
	}
}
