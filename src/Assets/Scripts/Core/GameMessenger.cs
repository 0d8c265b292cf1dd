using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Game-wide messages: a subscriber receives a message in its method named "On" + the message's name, with the
/// message's argument if the method takes one.
/// </summary>
public static class GameMessenger
{
	public enum Messages
	{
		AIDied,
		AIEscape,
		AIHealthTransfer,
		AIParked,
		AIPrespawned,
		AISpawned,
		BlockingComplete,
		BlockingFailed,
		BlockingFinished,
		BulletCameraDidntStart,
		BulletCameraFinished,
		BulletCameraStarted,
		ChangeBlocking,
		ConditionMet,
		CurrentBlockingStarted,
		CurrentBlockingSwitched,
		EndCutscenePlayer,
		EnemyShot,
		EnemyWarning,
		FinishAfraidTime,
		FinishPeaceTime,
		FirstBlockingStarted,
		Init_LevelRootReady,
		InputButtonDown,
		InputButtonDrag,
		InputButtonUp,
		LastBlockingComplete,
		LoadingDoTap,
		MulLevelScoreSurvivalChange,
		NeedTapOnLoading,
		NodeWaveStarted,
		PlayerArrivedVantagePoint,
		PlayerBulletCompleteReloadWeapon,
		PlayerChangeScope,
		PlayerCompleteDistortWeapon,
		PlayerCompleteReloadWeapon,
		PlayerDontRevive,
		PlayerEndCharging,
		PlayerEndShooting,
		PlayerEndThrowGrenade,
		PlayerEndUsePowerup,
		PlayerEnterCover,
		PlayerEnterScope,
		PlayerEnterStationary,
		PlayerExitCover,
		PlayerFallen,
		PlayerFinishTransition,
		PlayerFinishedRevive,
		PlayerLeaveScope,
		PlayerLeaveStationary,
		PlayerModelLateUpdated,
		PlayerOccupiedVantagePoint,
		PlayerRevive,
		PlayerStartArriveToVP,
		PlayerStartCharging,
		PlayerStartDistortWeapon,
		PlayerStartEnterCover,
		PlayerStartMoveBetweenVantagePoints,
		PlayerStartReloadWeapon,
		PlayerStartShooting,
		PlayerStartThrowGrenade,
		PlayerStartUsePowerup,
		ResetCamera,
		ResetDelayClearTarget,
		ScoreSurvivleChange,
		SetConvoyCanAttack,
		SetTypeGamePlay,
		ShowWinLoseWindow,
		SlomoRun,
		StartCutscenePlayer,
		StartPeaceTime,
		TankGetDamage,
		TestWeapon,
		TutorialInfoClosed,
		UpgradeComplete,
		WeaponInstalled
	}

	private const BindingFlags HandlerFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	private static readonly Dictionary<Messages, List<object>> _subscribers = new Dictionary<Messages, List<object>>();

	public static void Subscribe(Messages message, object subscriber)
	{
		List<object> list;
		if (!_subscribers.TryGetValue(message, out list))
		{
			list = new List<object>();
			_subscribers[message] = list;
		}
		if (!list.Contains(subscriber))
		{
			list.Add(subscriber);
		}
	}

	public static void Unsubscribe(Messages message, object subscriber)
	{
		List<object> list;
		if (_subscribers.TryGetValue(message, out list))
		{
			list.Remove(subscriber);
		}
	}

	public static void Send(Messages message)
	{
		Send(message, null);
	}

	public static void Send(Messages message, object argument)
	{
		List<object> list;
		if (!_subscribers.TryGetValue(message, out list))
		{
			return;
		}
		string handlerName = "On" + message;
		foreach (object subscriber in list.ToArray())
		{
			UnityEngine.Object unityObject = subscriber as UnityEngine.Object;
			if (!ReferenceEquals(unityObject, null) && unityObject == null)
			{
				list.Remove(subscriber);
				continue;
			}
			MethodInfo handler = FindHandler(subscriber.GetType(), handlerName);
			if (handler == null)
			{
				UnityEngine.Debug.LogWarning("GameMessenger: " + subscriber.GetType().Name + " has no " + handlerName);
				continue;
			}
			handler.Invoke(subscriber, handler.GetParameters().Length == 0 ? null : new[] { argument });
		}
	}

	private static MethodInfo FindHandler(Type type, string name)
	{
		for (Type t = type; t != null; t = t.BaseType)
		{
			foreach (MethodInfo method in t.GetMethods(HandlerFlags | BindingFlags.DeclaredOnly))
			{
				if (method.Name == name && method.GetParameters().Length <= 1)
				{
					return method;
				}
			}
		}
		return null;
	}
}
