/*
 * Shows an interstitial, returning a show handle and also reporting one to onFinish.
 */
using System;

namespace Zenmetor.MoPub
{
	public interface IMoPubInterstitial
	{
		IMoPubInterstitialShow Show (Action<IMoPubInterstitialShow> onFinish);
	}
}
