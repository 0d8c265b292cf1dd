/*
 * Spaces out and throttles repeated requests using float times supplied by the caller.
 * RequestStatus issues a RequestPriority each time a request is enqueued, and each one is due
 * later than the one before. Priorities order by due time, then by creation order.
 * RequestFrequencyLimiter keeps the last N request times and reports how long to wait before
 * another request is allowed.
 */
using System;
using System.Collections.Generic;

namespace Zenmetor.ChartBoost.Utils
{
	public class RequestPriority : IComparable
	{
		public RequestPriority(float requestTime)
		{
			// A static counter gives each instance a sequence number, so equal times are ordered
			// by creation.
			_num = _count++;
			RequestTime = requestTime;
		}
		
		public int CompareTo(object obj)
		{
			// A null or non-RequestPriority value is treated as larger, so this instance sorts
			// before it.
			if (obj == null)
			{
				return -1;
			}
			
			RequestPriority other = obj as RequestPriority;
			if (other != null)
			{
				float timeDifference = RequestTime - other.RequestTime;
				if (timeDifference < 0)
				{
					return -1;
				}
				else if (timeDifference > 0)
				{
					return 1;
				}
				
				return _num < other._num ? -1 : (_num > other._num ? 1 : 0);
			}
			
			return -1;
		}
		
		public float RequestTime
		{
			get;
			private set;
		}
		
		private ulong _num;
		
		private static ulong _count = 0;
	}
	
	
	public class RequestStatus
	{
		public RequestStatus()
		{
		}
		
		public RequestPriority Priority
		{
			get;
			private set;
		}
		
		public bool TrySetEnqueued(float currentTime)
		{
			if (Priority == null)
			{
				++_num;
				Priority = new RequestPriority(currentTime + Delay());
				return true;
			}
			return false;
		}
		
		public void SetDequeued()
		{
			Priority = null;
		}
		
		private float Delay()
		{
			// Delay by enqueue count: _num 0 gives 0, 1 gives 10, and 2 gives 10 + 190 * 0.5 =
			// 105, rising toward 200.
			return (_num > 0) ? _minDelay + (_maxDelay - _minDelay) * (1 - 1.0f / _num) : 0.0f;
		}
		
		private const float _minDelay = 10;
		private const float _maxDelay = 200;
		private int _num = -1;
	}
	
	public class RequestFrequencyLimiter
	{
		public RequestFrequencyLimiter(int nRequests, float forPeriod)
		{
			_nRequests = nRequests >= 1 ? nRequests : 1;
			_forPeriod = forPeriod;
			_onceTimeLimit = 0.0f;
		}
		
		public float RemainingTime(float currentTime)
		{
			float remainingTime = _onceTimeLimit - currentTime;
			
			if (_queue.Count >= _nRequests)
			{
				// When the window is full, wait until the oldest time ages out. With a limit of 3
				// per 60, times 10, 20 and 30, and now at 40, the wait is 60 - 30 = 30.
				float timeRequestNeedsToOccur = _forPeriod - (currentTime - _queue.Peek());
				if (timeRequestNeedsToOccur > remainingTime)
				{
					remainingTime = timeRequestNeedsToOccur;
				}
			}
			
			if (remainingTime < 0)
			{
				remainingTime = 0;
			}
			
			return remainingTime;
		}
		
		public void Reuqest(float currentTime)
		{
			if (_queue.Count >= _nRequests)
			{
				_queue.Dequeue();
			}
			
			// Each request clears the one-off limit; once the window is full, the new time
			// replaces the oldest one.
			_onceTimeLimit = 0.0f;
			_queue.Enqueue(currentTime);
		}
		
		public void SetOnceTimeLimit(float time)
		{
			_onceTimeLimit = time;
		}
		
		private Queue<float> _queue = new Queue<float>();
		private float _onceTimeLimit;
		private int _nRequests;
		private float _forPeriod;
	}
}
