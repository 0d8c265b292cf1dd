/*
 * Builds weapon data for every config entry whose type is in a given list. Each entry goes to a
 * creator delegate, which also adds the result to a shared list held as object.
 */
using System;
using System.Collections.Generic;

public class WeaponDataCreator
{
	public WeaponDataCreator(List<WeaponType> types, CreateWeaponData creator, object weapons)
	{
		_types = types;
		_creator = creator;
		_weapons = weapons;
	}

	public void Create(WeaponsConfig weaponConfig)
	{
		List< WeaponData > foundItems = weaponConfig.items.FindAll(w => _types.Contains(w.type));
		foreach (WeaponData data in foundItems)
		{
			_creator(data, _weapons);
		}
	}

	public delegate BaseWeaponData CreateWeaponData(WeaponData data, object weapons);
	
	/// <summary>
	/// Fits CreateWeaponData. It makes a T, initialises it from data when data is not null, and
	/// adds it to weapons cast to List&lt;T2&gt;. If T does not convert to T2, null is added.
	/// </summary>
	public static T Create< T, T2 >(WeaponData data, object weapons) where T : BaseWeaponData, new() where T2 : BaseWeaponData, new()
	{
		T weapon = new T();
		if (data != null)
		{weapon.Init(data);}
		
		List< T2 > outList = (List< T2 >)weapons;
		outList.Add(weapon as T2);
		
		return weapon;
	}

	private List< WeaponType > _types = null;
	private CreateWeaponData _creator = null;
	private object _weapons = null;
}
