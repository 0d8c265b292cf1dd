using UnityEngine;

// The sniper scope over the screen, set up for the weapon that has it.
public class HUD_Scope : HUD_Element
{
	private PlayerWeaponBehaviour _weapon;

	public PlayerWeaponBehaviour weapon
	{
		get { return _weapon; }
	}

	protected override void Create()
	{
		_type = EHUDElementType.SCOPE;
		base.Create();
	}

	public void WeaponInstalled(PlayerWeaponBehaviour weapon)
	{
		_weapon = weapon;
	}
}
