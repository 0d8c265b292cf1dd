using System.Collections;
using UnityEngine;

namespace Zenmetor.AsyncOperations.Coroutines
{
	// Runs coroutines for code that is not a MonoBehaviour, on a hidden object that survives scene loads.
	public class CoroutineStarter : ICoroutineStarter
	{
		private sealed class Runner : MonoBehaviour
		{
		}

		private Runner _runner;

		public object StartCoroutine(IEnumerator enumerator)
		{
			if (_runner == null)
			{
				GameObject host = new GameObject("CoroutineStarter");
				Object.DontDestroyOnLoad(host);
				_runner = host.AddComponent<Runner>();
			}
			return _runner.StartCoroutine(enumerator);
		}
	}
}
