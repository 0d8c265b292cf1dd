/*
 * Keeps game statistics in one static dictionary keyed by the string constants below. Callers add
 * to integer counters with AddValue or overwrite any value with SetValue, and read values back
 * with typed getters that return the type's default for missing keys. Reset clears the data but
 * keeps tutorial entries, and ResetValue clears a single key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class GameStatistic
{
    public const string PLAYER_HEALTH = "hp_player";

    public const string ENEMY_KILL = "enemy_kill";
    public const string MULTI_KILL = "multi_kill";

    public const string MINE_EXPLOSION = "mine_explosion";

    public const string MEDKIT_USED_AMOUNT = "medkit_used_amount";
    public const string AIRSTRIKE_USED_AMOUNT = "airstrike_used_amount";
    public const string GRENADE_USED_AMOUNT = "grenade_used_amount";

    public const string KILLED_WITH_RIFLE = "killed_with_rifle";
    public const string KILLED_WITH_MACHINEGUN = "killed_with_machinegun";
    public const string KILLED_WITH_ROCKETLAUNCHER = "killed_with_rocketlauncher";
    public const string KILLED_WITH_GRENADE = "killed_with_grenade";
    public const string KILLED_WITH_AIRSTRIKE = "killed_with_airstrike";
    public const string KILLED_WITH_STATIONARYBROWING = "killed_with_stationary";
    public const string KILLED_HUMAN_ENEMIES = "killed_human_enemies";
	public const string SURRENDERED_HUMAN_ENEMIES = "surrendered_human_enemies";
    public const string KILLED_HUMAN_ENEMIES_HEADSHOTS = "killed_human_enemies_headshots";
    public const string KILLED_HUMAN_ENEMIES_CHESTSHOTS = "killed_human_enemies_chestshots";
    public const string KILLED_HUMAN_ENEMIES_LIMBSHOTS = "killed_human_enemies_limbshots";
    public const string KILLED_ENEMIES_EXPLOSIVE = "killed_enemies_using_explosions";
    /// <summary>
    /// Shares its key string with MULTI_KILL, so both constants address the same entry.
    /// </summary>
    public const string KILLED_ENEMIES_MULTIKILL = "multi_kill";
    public const string KILLED_ENEMIES_DIRECTHIT = "killed_enemies_directhit";
    public const string KILLED_TANKS = "killed_tanks";
    public const string KILLED_AIRPLANES = "killed_airplanes";
    public const string KILLED_PARATROOPS = "killed_paratroops";
    public const string KILLED_BOMBERS = "killed_bombers";
    public const string KILLED_FIGHTERS = "killed_fighters";
    public const string ALL_PARATROOPS = "all_paratroops";
    public const string ALL_BOMBERS = "all_bombers";
    public const string ALL_FIGHTERS = "all_fighters";
    public const string KILLED_ALLIES = "killed_allies";

    public const string MISSION_NAME = "mission_name";

    public const string MISSION_RESULT = "mission_result";
    public const string MISSION_RESULT_UNKNOWN = "MU";
    public const string MISSION_RESULT_COMPLETED = "MC";
    public const string MISSION_RESULT_FAILED = "MF";
    public const string MISSION_RESULT_QUIT = "MQ";
    public const string TOTAL_TIME_IN_MISSION = "total_time_in_mission";
    public const string SURRENDERING_HUMAN_ENEMIES = "surrendering_human_enemies";

    public const string DEAD_REASON = "player_dead";
    public const string DEAD_LOCATION = "dead_location";
    public const string DEAD_FROM_ENEMY_TANK = "dead_from_tank";
    public const string DEAD_FROM_ENEMY_BULLET = "dead_from_enemy_bullet";
    public const string DEAD_FROM_ENEMY_GRENADE = "dead_from_enemy_grenade";
    public const string DEAD_FROM_ENEMTY_AIR_PLANE = "dead_from_enemy_air_plane";

    public const string OBJECTIVE_FAILED = "objective_failed";
    public const string PLAYER_FORFEIT = "forfeit";

    public const string KONTAGENT_MISSION_ID = "kontagent_mission_id";

    public const string COUNT_COMBO = "count_combo";
    public const string MAX_LEVEL_COMBO = "max_level_combo";

    public const string TUTORIAL_COMBAT_1_COMPLETE = "tutorial_mission_1_complete";
    public const string TUTORIAL_COMBAT_2_COMPLETE = "tutorial_mission_2_complete";
    public const string TUTORIAL_MONEY_ADDED = "tutorial_money_added";
    public const string TUTORIAL_PURCHASED = "tutorial_purchased";
    public const string TUTORIAL_SHOP_COMPLETE = "tutorial_shop_complete";
    public const string TUTORIAL_TAGGING_COMPLETE = "tutorial_tagging_complete";
    public const string TUTORIAL_AIR_STRIKE_COMPLETE = "tutorial_air_strike_complete";

    public const string KILLED_AXIS_IDEAS = "killed_axis_ideas";
    public const string KILLED_HARD_IDEAS = "killed_hard_ideas";
    public const string KILLED_SOFT_IDEAS = "killed_soft_ideas";

    public const string SHOT_COUNT = "shot_count";

    /// <summary>
    /// Values are boxed objects, so each key must be read back as exactly the type it was stored
    /// with.
    /// </summary>
    static Dictionary<string, object> _statisticData = new Dictionary<string, object>();

    static void CreateItem(string name, object value)
    {
        _statisticData.Add(name, value);
    }

    /// <summary>
    /// Both the stored and the added value are unboxed as int, so a key holding another type, or a
    /// non-int value, throws InvalidCastException. Example: adding 1 and then 2 to a new key stores
    /// 1, then 3.
    /// </summary>
    public static void AddValue(string name, object value)
    {
        if (_statisticData.ContainsKey(name))
            _statisticData[name] = (int)_statisticData[name] + (int)value;
        else
            CreateItem(name, value);
    }

    /// <summary>
    /// Replaces the value whatever its type, so a later AddValue on this key works only if an int
    /// was stored.
    /// </summary>
    public static void SetValue(string name, object value)
    {
        if (_statisticData.ContainsKey(name))
            _statisticData[name] = value;
        else
            CreateItem(name, value);
    }

    /// <summary>
    /// A missing key gives default(T), e.g. 0 for int. A present key is unboxed, so asking for
    /// float where an int was stored throws.
    /// </summary>
    public static T GetValue<T>(string name)
    {
        T value = default(T);
        if (_statisticData.ContainsKey(name))
            value = (T)_statisticData[name];
        return value;
    }

    /// <summary>
    /// Returns null for a missing key instead of throwing.
    /// </summary>
    public static object GetValue(string name)
    {
        object value = null;
        _statisticData.TryGetValue (name, out value);
        return value;
    }

    public static string GetValueString (string name)
    {
        // A missing key gives null from GetValue<string>, which is turned into an empty string
        // here.
        string value = GetValue<string>(name);
        if(value == null)
            value = string.Empty;
        return value;
    }

    /// <summary>
    /// Missing counters read as 0, which lets count-based conditions treat an absent statistic as
    /// no progress.
    /// </summary>
    public static int GetValueInt(string name)
    {
        return GetValue<int>(name);
    }

    public static float GetValueFloat (string name)
    {
        return GetValue <float>(name);
    }

    public static uint GetValueUint(string name)
    {
        return GetValue<uint>(name);
    }

    public static bool GetValueBool(string name)
    {
        return GetValue<bool>(name);
    }

    public static void Reset ()
    {
        // Keys are copied to a list first because removing from a dictionary while enumerating it
        // throws.
        List <string> keys = _statisticData.Select(x => x.Key).ToList();
        foreach (string key in keys)
        {
            // The match is case-sensitive and can fall anywhere in the key, so every TUTORIAL_
            // constant survives, as would any other key containing that text.
            if (!key.Contains("tutorial")) _statisticData.Remove(key);
        }
    }

    public static void ResetValue (string name)
    {
        // Removing an absent key does nothing.
        if (_statisticData.ContainsKey(name))
            _statisticData.Remove(name);
    }
}
