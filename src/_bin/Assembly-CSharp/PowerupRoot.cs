using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The powerups in use in a mission: a used powerup acts for its time (PlayerStartUsePowerup, then
/// PlayerEndUsePowerup); the weapons and the player ask for the one of a kind that acts.
/// </summary>
public class PowerupRoot : SingletonMonoBehaviour<PowerupRoot>
{
    private class ActivePowerup
    {
        public PowerupBase powerup;
        public float timeLeft;
    }

    private readonly List<ActivePowerup> _active = new List<ActivePowerup>();

    public static T GetActivePowerup<T>() where T : PowerupBase
    {
        if (!Exists)
        {
            return null;
        }

        foreach (ActivePowerup active in Instance._active)
        {
            T powerup = active.powerup as T;
            if (powerup != null)
            {
                return powerup;
            }
        }
        return null;
    }

    public static void UsePowerup(PowerupBase powerup)
    {
        if (!Exists || powerup == null)
        {
            return;
        }

        Instance._active.Add(new ActivePowerup { powerup = powerup, timeLeft = powerup.ActionTime });
        GameMessenger.Send(GameMessenger.Messages.PlayerStartUsePowerup, powerup);
    }

    private void Update()
    {
        for (int i = _active.Count - 1; i >= 0; i--)
        {
            _active[i].timeLeft -= Time.deltaTime;
            if (_active[i].timeLeft <= 0f)
            {
                PowerupBase powerup = _active[i].powerup;
                _active.RemoveAt(i);
                GameMessenger.Send(GameMessenger.Messages.PlayerEndUsePowerup, powerup);
            }
        }
    }
}
