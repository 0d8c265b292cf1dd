/*
 * Event contracts for the boot steps (config, forced update, index pack, A/B testing), for pack
 * downloads, cache-or-download loads and region loads. A boot listener hands out one event object
 * per step. Each event is then closed with a Success call or a Fail or Failure call that carries
 * the outcome, source, file status and network status as relevant. ABTestingSource and
 * ConfigSource record whether values came online, from cache, or neither.
 */
using System;
using System.Collections.Generic;
using Zenmetor.AssetBundles;
using Zenmetor.DownloadableFiles;
using static Zenmetor.Platform.Networking;


namespace DynamicContent
{
	public enum ABTestingSource
	{
		Online,
		Cached,
		Builtin
	}

	public enum ConfigSource
	{
		Online,
		Cached,
		None
	}

	public interface IBootEventListener
	{
		/// <summary>
		/// The doABUpdate flag is given when the transaction starts, before any step events are
		/// requested.
		/// </summary>
		ITransactionEvent TransactionStarted(bool doABUpdate);
		IConfigEvent ConfigDownloadStarted(string name);
		IForcedUpdateEvent ForcedUpdateEvent(string url);
		IIndexPackEvent IndexPackEvent();
		IABTestingEvent ABTestingEvent(string url);
	}

	public interface ITransactionEvent
	{
		void Success();
		void Fail(Exception exception);
	}

	public interface IConfigEvent
	{
		void Success(string url, ConfigSource source, FileStatus status, InternetConnectionStatus network);
		void Fail(string url, Exception exception, FileStatus status, InternetConnectionStatus network);
	}

	public interface IForcedUpdateEvent
	{
		void Success(ForcedUpdateStatus result, InternetConnectionStatus network);
		void Fail(Exception exception, InternetConnectionStatus network);
	}

	public interface IIndexPackEvent
	{
		void Success(string url);
		void Fail(string url, Exception exception, FileStatus onlineStatus, InternetConnectionStatus network);
	}

	public interface IABTestingEvent
	{
		/// <summary>
		/// A successful A/B step also reports the variant identifier chosen.
		/// </summary>
		void Success(ABTestingSource source, FileStatus status, InternetConnectionStatus network, string variant_id);
		void Fail(Exception exception, FileStatus status, InternetConnectionStatus network);
	}

	public interface IDownloadPackEvent
	{
		void Success(InternetConnectionStatus network);
		void Failure(Exception exception, InternetConnectionStatus network);
	}

	public interface ILoadFromCacheOrDownloadEvent
	{
		void Success(InternetConnectionStatus network);
		void Failure(Exception exception, InternetConnectionStatus network);
	}

	public interface ILoadRegionEvent
	{
		void Success();
		void Failure(Exception exception);
	}

	/// <summary>
	/// Creates a load event bound to the named region.
	/// </summary>
	public delegate ILoadRegionEvent LoadRegionEventFactory(string regionToBeLoaded);

	public interface IKontagentEventSender
	{
		/// <summary>
		/// level and val are nullable so callers can omit them.
		/// </summary>
		void SendEvent(string name, string st1, string st2, string st3, int? level, int? val, Dictionary<string, string> data);
	}
}
