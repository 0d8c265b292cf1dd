/// <summary>
/// The player's medkit: the health it restores (the consumables config's MEDKIT).
/// </summary>
public class PlayerMedkitData
{
    public float RestoreHealthAmount;
}
