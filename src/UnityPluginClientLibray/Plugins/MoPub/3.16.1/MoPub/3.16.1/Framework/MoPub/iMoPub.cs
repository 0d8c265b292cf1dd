/*
 * Requests an interstitial for an ad unit id and keywords, returning a prefetch handle and
 * reporting one to onFinish.
 */
using System;

namespace Zenmetor.MoPub
{
	public interface IMoPub
	{
		IMoPubInterstitialPrefetch RequestInterstitialAd (string adUnitId, string keywords, Action<IMoPubInterstitialPrefetch> onFinish);
	}
}
