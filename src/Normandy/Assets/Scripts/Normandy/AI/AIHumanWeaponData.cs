/// <summary>
/// AIHumanWeaponData
/// </summary>
public class AIHumanWeaponData : BaseWeaponData
{
    /// <summary>
    /// AIHumanWeaponData()
    /// </summary>
    public AIHumanWeaponData()
    {
        return;
    }

   /// <summary>
   /// InitWeapon(GameObject)
   /// </summary>
   /// <param name="weaponModel">GameObject weaponModel</param>
   /// <returns>InitWeapon(GameObject weaponModel)</returns>
   public override BaseWeaponBehaviour InitWeapon(UnityEngine.GameObject weaponModel)
   {
       // Each call adds a new component to the model and returns it initialised with this data.
       AIWeaponBehaviour aiwb = weaponModel.AddComponent<AIWeaponBehaviour>();
       aiwb.Init(this);
       return aiwb;
   }

    /// <summary>
    /// GetDamage(float)
    /// </summary>
    /// <param name="range">float range</param>
    /// <returns>GetDamage(float range)</returns>
   public override float GetDamage(float range)
   {
       // Range is ignored; damage is Damage1 at any distance.
       return Damage1;
   }
}
