/*
 * Contracts for sharing an async operation: a shared operation hands out wrappers that are
 * finished explicitly. A load variant's finish carries the loaded pack or an exception.
 */
using System;
using Zenmetor.AssetBundles;
using Zenmetor.AsyncOperations;


namespace DynamicContent.SharedOperations
{
	public interface ISharedOperation<TOperation>
	{
		TOperation GetWrapper(Action<TOperation> wrapperFinishedCallback);
		TOperation finishedWrappedOperation { get; }
	}

	public interface ISharedOperationWrapper
	{
		void FinishOperation();
	}

	public interface ISharedLoadOperationWrapper
	{
		ISharedPackLoad GetWrapper(Action<ISharedPackLoad> wrapperFinishedCallback);
	}

	/// <summary>
	/// Combines the operation, progress-and-pack function and shared pack load interfaces in one
	/// type.
	/// </summary>
	public interface ICountingSharedLoadingWrapper : IAsyncOperation, IAsyncFunc<IProgress, IPack>, ISharedPackLoad
	{
		void FinishOperation(IPack result, Exception exception);
	}
}
