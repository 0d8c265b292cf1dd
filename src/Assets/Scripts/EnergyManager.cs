/*
 * Manages player energy through one of two private strategies, chosen at Init from the config's
 * TurnOnEnergy flag. The active strategy keeps a named server timer that regenerates energy each
 * period, checks costs against the player's energy sum and spends mission costs, flushing cached
 * storage after spending. The inactive strategy makes every check pass and does nothing. Public
 * members only forward to the current strategy, and TurnOffEnergy swaps in the inactive one at
 * runtime.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class EnergyManager
{
	private interface IEnergyManagerImpl
	{
		void Init();
		void Handle_Update();
		bool IsEnoughEnergy(int neccesaryEnergy);
		void SpendEnergy(MissionData missionData);
		bool GetTurnOnEnergy();
		ServerTimer Timer { get;}
	}

	private class EnergyManagerActiveImpl : IEnergyManagerImpl
	{
		ServerTimer _timer;

		public EnergyManagerActiveImpl()
		{
		}
		#region IEnergyManagerImpl implementation

		public void Init ()
		{
			if (MainSingleton.PlayerData.EnergyBase > PlayerHelper.EnergyMax)
			{
				MainSingleton.PlayerData.AddEnergy(PlayerHelper.EnergyMax, false);
			}
			InitTimer();
		}

		private void InitTimer()
		{
			TimeSpan ts = new TimeSpan(0, 0, PlayerHelper.EnergyRegenPeriod);
			long timerTicks = ts.Ticks;
			// The timer is looked up by name first so a running one is reused; only when none
			// exists is a new timer started and EnergyMax granted, followed by a storage flush.
			_timer = MainSingleton.ServerTimers.GetTimer("EnergyManagerTimer");
			if (_timer == null)
			{
				_timer = MainSingleton.ServerTimers.StartTimer(timerTicks, "EnergyManagerTimer");
				MainSingleton.PlayerData.AddEnergy(PlayerHelper.EnergyMax, false);
				StorageManagerCached.Flush();
			}
		}

		public void Handle_Update()
		{
			if(_timer.IsDone)
			{
				// Splits the period into minutes and seconds; a period of 90 gives 1 min 30 s, the
				// same span InitTimer builds from seconds alone.
				TimeSpan ts = new TimeSpan(0, PlayerHelper.EnergyRegenPeriod / 60, PlayerHelper.EnergyRegenPeriod % 60);
				long timerTicks = ts.Ticks;
				int energyDelta = 0;
				// Catches up on every period that elapsed between updates: each pass adds one
				// regen step, restarting the timer from its previous finish time so no time is
				// lost. With a delta of 1 and three elapsed periods, the loop runs three times and
				// adds 3; the clamp bounds the accumulated delta to 0..EnergyMax.
				do
				{
					energyDelta = Mathf.Clamp(energyDelta + PlayerHelper.Config.EnergyRegenDelta, 0, PlayerHelper.EnergyMax);
					MainSingleton.ServerTimers.RestartTimer(_timer, _timer.FinishTime, timerTicks);
					// Called inside the loop, before the condition, so the loop sees the restarted
					// timer's state.
					MainSingleton.ServerTimers.Handle_Update();
				}
				while(_timer.IsDone);				

				MainSingleton.PlayerData.AddEnergy(energyDelta, false);
			}
		}

		public bool IsEnoughEnergy (int neccesaryEnergy)
		{
			// Compares against EnergySum, not EnergyBase.
			return neccesaryEnergy <= MainSingleton.PlayerData.EnergySum;
		}
	
		public void SpendEnergy (MissionData missionData)
		{
			MainSingleton.PlayerData.SpendEnergy(missionData.energyCost);
			GameStatisticAnalytics.LastSpendEnery = missionData.energyCost;
			StorageManagerCached.Flush();
		}

		public bool GetTurnOnEnergy()
		{
			return IsEnergyTurnOn();
		}

		public static bool IsEnergyTurnOn()
		{
			return PlayerHelper.Config.TurnOnEnergy;
		}

		/// <summary>
		/// Exposes the timer only while it is working and returns null otherwise; assigned values
		/// are ignored.
		/// </summary>
		public ServerTimer Timer {
			get {
				return _timer.IsWorking ? _timer : null;
			}
			set {}
		}

		#endregion
	}

	private class EnergyManagerNotActiveImpl : IEnergyManagerImpl
	{
		public EnergyManagerNotActiveImpl()
		{
		}

		#region IEnergyManagerImpl implementation

		public void Init ()
		{
		}

		public void Handle_Update ()
		{
		}

		public void SpendEnergy (MissionData missionData)
		{
		}

		/// <summary>
		/// With energy off, every cost is affordable and SpendEnergy has no effect.
		/// </summary>
		public bool IsEnoughEnergy (int neccesaryEnergy)
		{
			return true;
		}

		public bool GetTurnOnEnergy()
		{
			return false;
		}

		public ServerTimer Timer {
			get {
				return null;
			}
			set {}
		}

		#endregion
	}

	private IEnergyManagerImpl _impl;

	public EnergyManager()
	{
		Init();
	}

	/// <summary>
	/// Reads the config flag on each call, then initializes the chosen strategy; calling it again
	/// replaces the current strategy.
	/// </summary>
	public void Init () 
	{
		if (EnergyManagerActiveImpl.IsEnergyTurnOn()) 
		{
			_impl = new EnergyManagerActiveImpl();		
		} 
		else 
		{
			_impl = new EnergyManagerNotActiveImpl();
		}
		_impl.Init();
	}

	public void Handle_Update()
	{
		_impl.Handle_Update();
	}

	public bool IsEnoughEnergy (int neccesaryEnergy)
	{
		return _impl.IsEnoughEnergy(neccesaryEnergy);
	}

	public void SpendEnergy (MissionData missionData)
	{
		_impl.SpendEnergy(missionData);
	}

	public bool TurnOnEnergy 
	{
		get 
		{
			return _impl.GetTurnOnEnergy();
		}
		// Assignments are ignored; the value always comes from the current strategy.
		set 
		{
			return;
		}
	}

	public ServerTimer Timer
	{
		get
		{
			return _impl.Timer;
		}
	}

	public void TurnOffEnergy()
	{
		// Swaps strategies without reading the config flag, so energy stays off until Init runs
		// again.
		_impl = new EnergyManagerNotActiveImpl();
		_impl.Init();
		List<IEnergyHolder> holderList = new List<IEnergyHolder>();
		for (int i = 0; i < holderList.Count; i++) 
		{
			holderList[i].TurnOffEnergy();
		}
	}

	/// <summary>
	/// Adds EnergyMax through PlayerData, whichever strategy is active.
	/// </summary>
	public void RestoreEnergy()
	{
		MainSingleton.PlayerData.AddEnergy(PlayerHelper.EnergyMax, false);
	}
}
