/*
 * Exposes the player settings read from Player.xml and derives weapon-dependent delays and energy
 * limits from them. The constructor deserializes and initialises the config when the singleton
 * instance is created, so every static property reads that one object. The energy properties add
 * the equipped suit's bonus only when the main singleton exists, and otherwise use the config
 * value alone.
 */
using UnityEngine;

public class PlayerHelper : Singleton<PlayerHelper>
{
    private PlayerConfig _playerConfig;

    public PlayerHelper()
    {
		_playerConfig = Utils.DeserializeObjectFromConfigs<PlayerConfig>("Player.xml");
		_playerConfig.Init();
    }

    public static PlayerConfig Config
    {
		get { return Singleton<PlayerHelper>.Instance._playerConfig; }
    }

	/// <summary>
	/// Picks the delay by the currently held weapon type; any type other than rocket launcher,
	/// rifle or tank falls through to the SMG value.
	/// </summary>
	public static float DelayAfterMissionComplete{
		get{
					if(PlayerWeaponRoot.Type == WeaponType.ROCKET_LAUNCHER){
						return Config.DelayAfterMissionCompleteBazooka;
					}else if(PlayerWeaponRoot.Type == WeaponType.RIFLE){
						return Config.DelayAfterMissionCompleteRifle;
					}else if(PlayerWeaponRoot.Type == WeaponType.TANK){
						return Config.DelayAfterMissionCompleteTank;
					}
					return Config.DelayAfterMissionCompleteSmg;
		}
	}

	public static int EnergyMax
	{
		get
		{
			int additionalEnergyMax = SingletonSpawningMonoBehaviour<MainSingleton>.Exists ? 
				MainSingleton.PlayerData.GetSuitBonus(SuitAttributeType.ENERGY_MAX) : 0;
					
			return Config.EnergyMax + additionalEnergyMax;
		}
	}

	public static int EnergyRegenPeriod
	{	
		get
		{
			// The suit bonus shortens the period: for example, a config value of 300 with a bonus
			// of 60 gives 240.
			int suitPeriodBonus = SingletonSpawningMonoBehaviour<MainSingleton>.Exists ? 
				MainSingleton.PlayerData.GetSuitBonus(SuitAttributeType.ENERGY_REGEN_PERIOD) : 0;
			
			return Config.EnergyRegenPeriod - suitPeriodBonus;
		}
	}
}
