/*
 * Turns pack names into pack URLs using DynamicContentManager.abTestingResult. In that dictionary,
 * each pack's path is stored under its name plus "Urls", its size under its name plus "Size", and
 * an optional root URL under "AssetPackUrlRoot". It then asks the shared pack handler for each URL
 * about that pack's state. The entity methods look up an entity's pack list in
 * DynamicContentManager.dlcEntities, map those packs to URLs the same way and check that all of
 * them are loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DynamicContent;
using UnityEngine;


// ****************************************************
public static class AssetBundlePacksProvider {
	private const string SIZE_SUFFIX = "Size";
	public static readonly string DOWNLOADABLE_PACK_POSTFIX	= "Urls";
	public static readonly string ASSET_PACK_URL_ROOT_KEY	= "AssetPackUrlRoot";
	
	
	/// <summary>
	/// Collects a URL for every key ending in "Urls", in dictionary enumeration order.
	/// </summary>
	private static IList<string> ProcessABTestingData(IDictionary<string, string> abTesting) {
		List<string> list = new List<string>();
		
		foreach (KeyValuePair<string, string> entry in abTesting) {
			string key = entry.Key;
			if (key.EndsWith(DOWNLOADABLE_PACK_POSTFIX)) {
				list.Add( PrependRootToPackPath( abTesting, entry.Value));
			}
		}
		
		return list;
	}
	
	public static string PrependRootToPackPath(IDictionary<string, string> abTesting, string packPath) {
		string root = null;
		// A missing root key, or any other failure reading it, returns packPath unchanged.
		try {
			root = abTesting[ASSET_PACK_URL_ROOT_KEY];
		} catch( System.Exception) {
			return packPath;
		}

		Uri rootUri 	= new Uri(root);
		// Standard relative URI resolution applies. A root ending in "/" keeps its last segment, a
		// root without a trailing slash has its last segment replaced, and an absolute packPath
		// ignores the root.
		Uri packUriPath = new Uri(rootUri, packPath);
		
		return packUriPath.AbsoluteUri;
	}



	public static long CalculateOfflineSizeToDownloadForPacks(IList<string> packs) {
		long sum = 0L;

		foreach(string pack in packs) {
			// Throws if the pack has no "Urls" entry.
			var packInfo = DynamicContent.DependencyRegistration.sharedPackHandlerFactory(GetPackUrlForPack(pack));

			switch(packInfo.currentState){
			case DynamicContent.SharedPackState.Unknown:
			case DynamicContent.SharedPackState.Absent:
			case DynamicContent.SharedPackState.AvailableOnline:
				// Packs not yet on the device (Unknown, Absent or AvailableOnline) add their
				// "Size" value, parsed as base 10. A missing or non-numeric entry throws.
				sum += Convert.ToInt64(DynamicContentManager.abTestingResult[pack + SIZE_SUFFIX], 10);
				break;
			}
		}
		return sum;
	}

	public static IList<string> GetAllPackUrls() {
		return ProcessABTestingData(DynamicContentManager.abTestingResult);
	}

	public static IList<string> GetPackUrlsForPacks(IList<string> packs) {
		IList<string> urls = new List<string>();

		foreach(string pack in packs) {
			var key = pack + AssetBundlePacksProvider.DOWNLOADABLE_PACK_POSTFIX;
			// A pack with no URL entry, or one whose URL fails to resolve, is skipped silently, so
			// the result can be shorter than packs.
			try {
				urls.Add(PrependRootToPackPath(DynamicContentManager.abTestingResult, DynamicContentManager.abTestingResult[key]));
			}catch {
			}
		}
		return urls;
	}

	public static Boolean IsPackAlreadyLoaded(string url) {
		var packHandler = DynamicContent.DependencyRegistration.sharedPackHandlerFactory(url);
		var state = packHandler.currentState;

		if (state == SharedPackState.Loaded) return true;
		return false;
	}

	/**
	 * Several loadEntity calls to the same entity will fail, because the second request's LoadFromCacheOrDownload will be interrupted
	 * by the repository still being in use from the first request. This member indicates if a value was already loaded
	 * that shouldn't be called again in 2 threads
	 */
	public static Boolean IsPackReadyOrLoaded(string url) {
		var packHandler = DynamicContent.DependencyRegistration.sharedPackHandlerFactory(url);
		var state = packHandler.currentState;

		if (state == SharedPackState.Ready || state == SharedPackState.Loaded || state == SharedPackState.LoadInProgress) return true;
		return false;
	}

	public static Boolean ArePacksAlreadyLoaded(IList<string> urls ) {
		Boolean isRequestLoaded = true;

		foreach(var u in urls) {
			// An empty list gives true; after the first false, && stops further handler lookups.
			isRequestLoaded = isRequestLoaded && IsPackAlreadyLoaded(u);
		}
		return isRequestLoaded;
	}

	public static Boolean ArePacksReadyOrLoaded(IList<string> urls ) {
		Boolean ready = true;

		foreach(var u in urls) {
			ready = ready && IsPackReadyOrLoaded(u);
		}
		return ready;
	}

	public static string GetPackUrlForPack(string pack) {
		var key = pack + AssetBundlePacksProvider.DOWNLOADABLE_PACK_POSTFIX;
		var packURL =  DynamicContentManager.abTestingResult[key];
		return PrependRootToPackPath(DynamicContentManager.abTestingResult, packURL);
	}


	/**
	 * Returns a list of all the packs needed for an entity, without regard for overlapping packs.
	 */
	public static IList<string> GetAllPacksForEntity(string entityID) {
		DLCEntity entity;
		// Returns the entity's own list; a null dictionary or an unknown ID gives a new empty
		// list.
		if (DynamicContentManager.dlcEntities != null && DynamicContentManager.dlcEntities.TryGetValue(entityID, out entity)) {
			return entity.packs;
		}
		return new List<string>();
	}

	public static IList<string> GetAllUrlsForEntity(string entityID) {
		var packs = GetAllPacksForEntity(entityID);
		return GetPackUrlsForPacks(packs);
	}

	public static Boolean IsEntityLoaded(string entityID) {
		var urls = GetAllUrlsForEntity(entityID);
		return ArePacksAlreadyLoaded(urls);
	}

	public static Boolean IsEntityLoadedWithExtra(string entityID, IList<string> extra) {
		var urls = GetAllPackUrlsForEntityWithExtra(entityID, extra);
		return ArePacksAlreadyLoaded(urls);
	}

	public static IList<string> GetAllPackUrlsForEntityWithExtra(string entityID, IList<string> extra) {
		// The set removes URLs shared by the entity and the extra packs; the resulting order is
		// not defined.
		HashSet<string> urls = new HashSet<string>();
		foreach (var url in GetAllUrlsForEntity(entityID)) {
			urls.Add(url);
		}
		foreach (var url in GetPackUrlsForPacks(extra)) {
			urls.Add(url);
		}
		var packURLs = urls.ToList();
		return packURLs;
	}

}
