/*
 * Result shapes of a configuration check: forced-update status, A/B testing values, custom config
 * entries and the index pack's check result, plus the result types for the individual steps behind
 * them.
 */
using System;
using System.Collections.Generic;
using Zenmetor.AssetBundles;
using Zenmetor.DownloadableFiles;


namespace DynamicContent
{
	public enum ForcedUpdateStatus
	{
		Obsolete,
		Deprecated,
		UptoDate
	}

	public interface ICheckResult
	{
		IForcedUpdateResult forcedUpdateResult { get; }
		IDictionary<string, string> newABTesting { get; }
		List<CustomConfigInfo> customConfigInfo { get; }
		ISharedPackCheckResult indexPackCheckResult { get; }
	}

	public interface IForcedUpdateResult
	{
		/// <summary>
		/// Nullable, so a result can exist with no online status recorded.
		/// </summary>
		FileStatus? onlineStatus { get; }
		ForcedUpdateStatus? status { get; }
		string updateUrl { get; }
	}

	public interface IForcedUpdateHandlerResult
	{
		bool shouldContinue { get; }
	}

	public interface IABTestingResult
	{
		FileStatus? onlineStatus { get; }
		IDictionary<string, string> resolvedValues { get; }
	}

	public interface ICustomConfigDownloadResult
	{
		FileStatus? onlineStatus { get; }
		bool isSuccessful { get; }
	}

	/// <summary>
	/// Pairs a pack with the A/B testing values that went with its update.
	/// </summary>
	public interface IUpdateOperationResult
	{
		IPack pack { get; }
		IDictionary<string, string> abTesting { get; }
	}
}
