using System;
using System.Collections.Generic;

namespace DynamicContent
{
	public static class PackListHandlerProgressWrapperFactory
	{
		// The progress of loading packs, with the bytes to download that the A/B table gives for those not on the device
		// (none when it gives no size).
		public static IPackListHandlerProgressWrapper Produce(IList<string> packs, IPackListHandlerLoadFromCacheOrDownload operation)
		{
			long bytesToDownload;
			try
			{
				bytesToDownload = AssetBundlePacksProvider.CalculateOfflineSizeToDownloadForPacks(packs);
			}
			catch (Exception)
			{
				bytesToDownload = 0;
			}
			return new PackListHandlerProgressWrapper(bytesToDownload, operation);
		}
	}
}
