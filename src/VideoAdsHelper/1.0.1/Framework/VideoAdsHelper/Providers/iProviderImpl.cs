using System;

// ReSharper disable once CheckNamespace
namespace Zenmetor.VideoAds.Providers
{
	public interface IProviderImpl
	{
		event Action onStarted;  // Video Ad has actually loaded and will now play
		event Action onFinished; // Provider has completed making decisions about whether or not to give a reward etc
		
		event Action<uint> onReward; // uint = VC you earned
		
		void Activate ();
		void Deactivate ();
		
		void Show (); // Show a video ad right now
		
		bool isAvailable { get; }
		/// <summary>
		/// Returns uint, the same type onReward delivers, so amounts compare without casting.
		/// </summary>
		uint GetExpectedReward ();
		string debugInfo { get; }
	}
}
