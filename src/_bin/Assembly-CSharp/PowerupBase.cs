using System;

/// <summary>
/// A powerup the player uses in a mission (extra damage, air strike, energy drink): it acts for ActionTime seconds.
/// </summary>
[Serializable]
public class PowerupBase
{
    public float ActionTime;

    public PowerupBase()
    {
    }

    public PowerupBase(float actionTime)
    {
        ActionTime = actionTime;
    }
}
