/*
 * Exposes a MonoBehaviour together with a Release call.
 */
using UnityEngine;

namespace Zenmetor.PushNotifications.Routining
{
	public interface IMonoBehaviourProvider
	{
		MonoBehaviour monoBehaviour { get; }
		void Release();
	}
}
