/*
 * Defines the lifecycle of a shared pack and the contracts around it. SharedPackState lists the
 * stages from unknown through check, download, decompression and load. ISharedPackHandler exposes
 * one async call per stage and the current state. Check results for a single pack or a pack list
 * report a state and an optional size, and list results also hold per-pack outcomes paired with
 * any exception. The delegates at the end are factories that build each shared operation from a
 * pack handler and a finish callback.
 */
using System;
using System.Collections.Generic;
using Zenmetor.AsyncOperations;
using Zenmetor.AssetBundles;
using Zenmetor.DownloadableFiles;


namespace DynamicContent
{
	public enum SharedPackState
	{
		Unknown,
		Absent,
		CheckInProgress,
		AvailableOnline,
		DownloadInProgress,
		Compressed,
		DecompressionInProgress,
		Ready,
		LoadInProgress,
		Loaded
	}

	public interface ISharedPackHandler
	{
		IUnsafeSharedPackLocalCheck UnsafeSharedPackLocalCheck(Action<IUnsafeSharedPackLocalCheck> onFinish);
		ISharedPackCheck Check(Action<ISharedPackCheck> onFinish = null);
		ISharedPackDownload Download(Action<ISharedPackDownload> onFinish);
		ISharedPackDecompress Decompress(Action<ISharedPackDecompress> onFinish);
		ISharedPackLoad Load(Action<ISharedPackLoad> onFinish = null);

		SharedPackState currentState { get; }
	}

	public interface ISharedPackCheckResult
	{
		SharedPackState state { get; }
		/// <summary>
		/// Nullable, so a result can report its state without a known size.
		/// </summary>
		long? bundlePackSize { get; }
	}

	/// <summary>
	/// Pairs a check result with an exception, so a list result can record each pack's outcome
	/// whether it failed or not.
	/// </summary>
	public interface ISharedPackCheckResultTuple
	{
		ISharedPackCheckResult result { get; }
		Exception exception { get; }
	}

	public interface IPackListCheckResult
	{
		SharedPackState state { get; }
		long? size { get; }
		IDictionary<string, ISharedPackCheckResultTuple> details { get; }
	}

	public interface IPackListDownloadResult
	{
		SharedPackState state { get; }
		long? size { get; }
		IDictionary<string, ISharedPackCheckResultTuple> details { get; }
	}

	public delegate DynamicContent.SharedOperations.ISharedCheckOperation ISharedCheckOperationFactory(Zenmetor.AssetBundles.IPackHandler packHandler, System.Action<DynamicContent.SharedOperations.ISharedCheckOperation> operationFinishedCallback);
	public delegate DynamicContent.SharedOperations.ISharedDownloadOperation ISharedDownloadOperationFactory(Zenmetor.AssetBundles.IPackHandler packHandler, System.Action<DynamicContent.SharedOperations.ISharedDownloadOperation> operationFinishedCallback);
	public delegate DynamicContent.SharedOperations.ISharedDecompressOperation ISharedDecompressOperationFactory(Zenmetor.AssetBundles.IPackHandler packHandler, System.Action<DynamicContent.SharedOperations.ISharedDecompressOperation> operationFinishedCallback);
	/// <summary>
	/// Unlike the other factories, this one also takes an unload callback and reports completion as
	/// an exception argument rather than the operation itself.
	/// </summary>
	public delegate DynamicContent.SharedOperations.ISharedLoadOperationWrapper ISharedLoadOperationWrapperFactory(Zenmetor.AssetBundles.IPackHandler packHandler, Action onPackUnload, Action<System.Exception> operationFinishedCallback);

	public delegate IUnsafeSharedPackLocalCheck IUnsafeSharedPackLocalCheckFactory(IPackHandler packHandler, Action<IUnsafeSharedPackLocalCheck> operationFinishedCallback);

	/// <summary>
	/// Takes the check result as an argument, so the check it produces reports a result given at
	/// construction.
	/// </summary>
	public delegate ISharedPackCheck ConstantCheckFactory(ISharedPackCheckResult result, Action<ISharedPackCheck> onFinishCallback);
}
