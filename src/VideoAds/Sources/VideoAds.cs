using System;
using System.Collections.Generic;
using System.Text;
using Zenmetor.VideoAds.Providers;
using Zenmetor.VideoAds.Internal;

namespace Zenmetor.VideoAds
{
	/// <summary>
	/// Unifying class for video ads. Contains all you need to connect to Flurry or Adcolony,
	/// but only one connection is made to the active provider at a time.  Use either provider's example case
    /// to add it to this class.  For info on the providers themselves, see FlurryAdsProvider.cs or AdColonyProvider.cs.
	/// </summary>
	public class VideoAds
	{
		/// <summary>
		/// The events start with empty handlers, so invoking them never finds null unless every
		/// handler is removed.
		/// </summary>
		public static event System.Action onStarted = () => {};
		public static event System.Action onFinished = () => {};
		public static event System.Action<uint> onReward = (uint i) => {};

		/// <summary>
		/// Init the video ads with providers to be used
		/// </summary>
		/// <param name="providers">set of providers to use to play video ads</param>
		public static void Init(IProvider[] providers)
		{
			// Only the first call takes effect; later calls with other providers are ignored. A
			// null array throws in the loop.
			if (_providers == null)
			{
				_providers = new List<IProviderImpl>();

				StringBuilder debugInfoSB = new StringBuilder(string.Empty);

				// Array order is priority, because ActivateNextProvider picks the first available
				// provider.
				foreach (IProvider provider in providers)
				{
					// init provider
					IProviderImpl impl = provider.Init();

					// subscribe to provider's reward event
					impl.onReward += OnReward;

					// add to list of available providers
					_providers.Add(impl);

					// debug info for user in testing
					debugInfoSB.Append(impl.debugInfo).Append("\n");
				}

				_debugInfo = debugInfoSB.ToString();

				// Init must run before Show, isAvailable or GetExpectedReward, because until then
				// _context is null.
				_context = new StateContext<IVideoAdsState>();
				ActivateNextProvider();
			}
		}

		/// <summary>
		/// Show a video add. See isAvailable
		/// </summary>
		public static void Show()
		{
			ActivateNextProvider();
			_context.state.Show();
		}

		/// <summary>
		/// Returns true if the next selected provider is available
		/// </summary>
		public static bool isAvailable
		{
			get
			{
				// Reading this property can switch the active provider as a side effect.
				ActivateNextProvider(); 
				return _context.state.isAvailable;
			}
		}

		/// <summary>
		/// The debug info that can be displayed in the testing and debug window.
		/// </summary>
		public static string debugInfo
		{
			get { return _debugInfo; }
		}

		/// <summary>
		/// Gets the expected reward amount.
		/// </summary>
		/// <returns>The expected reward.</returns>
		public static uint GetExpectedReward()
		{
			ActivateNextProvider();
			return _context.state.GetExpectedReward();
		}

		private static void OnReward(uint amount)
		{
			if (onReward != null)
			{
				onReward(amount);
			}
		}

		private static void ActivateNextProvider()
		{
			// The current state is kept while it reports available, which includes a video still
			// playing. This keeps the provider from being swapped mid-playback.
			if (_context.state == null || !_context.state.isAvailable)
			{
				foreach (IProviderImpl provider in _providers)
				{
					if (provider.isAvailable)
					{
						_context.Transit(new ActiveProviderState(provider));
						return;
					}
				}

				// Skips a redundant Exit and Enter when already in the empty state.
				if (_context.state == null || !(_context.state is NoAvailableProvidersState))
				{
					_context.Transit(new NoAvailableProvidersState());
				}
			}
		}
				
		/// <summary>
		/// Logger class.
		/// </summary>
		private class Logger : LoggerSingleton<Logger>
		{
			public Logger()
			{
				SetLoggerName("Package.VideoAds");
			}
		}

		private class StateContext<TState> where TState : class, IVideoAdsState
		{
			public StateContext()
			{
			}

			public TState state 
			{
				get;
				private set;
			}

			public void Transit(TState toState, System.Action transitionFunc = null)
			{
				if (state != null)
                {
					state.Exit();
                }

				// state is null while transitionFunc runs. The old state exits before it runs and
				// the new state enters after it.
				state = null;
				if (transitionFunc != null)
				{
					transitionFunc();
				}

				state = toState;
				if (state != null)
				{
					state.Enter();
				}
			}
		}

		interface IVideoAdsState
		{
			void Enter();
			void Exit();
			void Show();
			bool isAvailable { get; }
			uint GetExpectedReward();
		}

		class ActiveProviderState : IVideoAdsState
		{
			private IProviderImpl _provider;
			private bool _videoIsPlaying = false;

			public ActiveProviderState(IProviderImpl provider)
			{
				_provider = provider;
			}

			public void Enter()
			{
				_provider.Activate();
				
				_provider.onStarted += this.OnStarted;
				_provider.onFinished += this.OnFinished;

			}

			public void Exit()
			{
				_provider.Deactivate();
				
				_provider.onStarted -= this.OnStarted;
				_provider.onFinished -= this.OnFinished;
			}

			public void Show()
			{
				if (_provider.isAvailable)
				{
					// Set before Show so that isAvailable stays true through playback even if the
					// provider then reports no ad.
					_videoIsPlaying = true;
					_provider.Show();
				}
			}

			public bool isAvailable
			{
				get
				{
					return _provider.isAvailable || _videoIsPlaying;
				}
			}

			public uint GetExpectedReward()
			{
				return _provider.GetExpectedReward();
			}

			private void OnStarted()
			{
				if (onStarted != null)
				{
					onStarted();
				}
			}

			private void OnFinished()
			{
				// Cleared before handlers run. After they return, the next available provider may
				// take over.
				_videoIsPlaying = false;
				if (onFinished != null)
				{
					onFinished();
				}

				ActivateNextProvider();
			}
		}

		class NoAvailableProvidersState : IVideoAdsState
		{
			public NoAvailableProvidersState()
			{
			}

			public void Enter() {}
			public void Exit() {}
			public void Show() {}
			public bool isAvailable { get { return false; } }
			public uint GetExpectedReward() { return 0; }
		}

		private static StateContext<IVideoAdsState> _context;

		private static List<IProviderImpl> _providers = null;

		private static string _debugInfo = string.Empty; // videoads debug info
	}
}
