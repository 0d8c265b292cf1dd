using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Zenmetor.AsyncOperations.Coroutines;

namespace Zenmetor.AsyncOperations
{
	// Callbacks queued from any thread are called on the main thread (the one that made the pump), in order, each frame.
	public class MainThreadCallbackPump : IMainThreadCallbackPump
	{
		private readonly ICoroutineStarter _coroutineStarter;
		private readonly Queue<Action> _callbacks = new Queue<Action>();
		private readonly int _mainThreadId;
		private int _lastPumpedFrame = -1;

		public MainThreadCallbackPump(ICoroutineStarter coroutineStarter)
		{
			_coroutineStarter = coroutineStarter;
			_mainThreadId = Thread.CurrentThread.ManagedThreadId;
			StartPumping();
		}

		public void CallOnMainThread(Action callback)
		{
			lock (_callbacks)
			{
				_callbacks.Enqueue(callback);
			}
			// A pump whose coroutine host was destroyed starts again on the next call from the main thread.
			if (Thread.CurrentThread.ManagedThreadId == _mainThreadId)
			{
				int frame = UnityEngine.Time.frameCount;
				if (frame - _lastPumpedFrame > 1 || frame < _lastPumpedFrame)
				{
					StartPumping();
				}
			}
		}

		private void StartPumping()
		{
			_lastPumpedFrame = UnityEngine.Time.frameCount;
			_coroutineStarter.StartCoroutine(PumpRoutine());
		}

		private IEnumerator PumpRoutine()
		{
			while (true)
			{
				_lastPumpedFrame = UnityEngine.Time.frameCount;
				while (true)
				{
					Action callback;
					lock (_callbacks)
					{
						if (_callbacks.Count == 0)
						{
							break;
						}
						callback = _callbacks.Dequeue();
					}
					try
					{
						callback();
					}
					catch (Exception e)
					{
						UnityEngine.Debug.LogException(e);
					}
				}
				yield return null;
			}
		}
	}
}
