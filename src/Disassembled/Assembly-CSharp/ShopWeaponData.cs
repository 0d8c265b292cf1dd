using System;

// The shop side of a player's weapon: bought (saved as "Weapon<id>.Purchased"), equipped in a slot, its upgrade tree.
public abstract class ShopWeaponData : BaseWeaponData
{
	private bool _equiped;

	public event Action OnEquipStateChanged = delegate { };

	protected ShopWeaponData()
	{
	}

	public bool Purchased
	{
		get { return StorageHelper.ReadBool("Weapon" + Id + ".Purchased", false); }
	}

	public bool Discovered
	{
		get { return StorageHelper.ReadBool("Weapon" + Id + ".Discovered", false); }
	}

	public void Purchase(bool flush)
	{
		StorageManagerCached.WriteCached("Weapon" + Id + ".Purchased", true);
		StorageManagerCached.WriteCached("Weapon" + Id + ".Discovered", true);
		if (flush)
		{
			StorageManagerCached.Flush();
		}
		OnEquipStateChanged();
	}

	public bool Equiped
	{
		get { return _equiped; }
	}

	public void SetEquiped(bool equiped)
	{
		if (_equiped != equiped)
		{
			_equiped = equiped;
			OnEquipStateChanged();
		}
	}

	public string UpgradeTreeId
	{
		get { return _weaponData.upgradeTreeId; }
	}

	// The region the weapon belongs to, 1-based (0: none).
	public int Tier
	{
		get { return _weaponData.firstRegion; }
	}

	public string modelPath
	{
		get { return _weaponData.weaponModelPath; }
	}

	public string shopScreenAngle1
	{
		get { return string.Empty; }
	}

	public string shopScreenAngle2
	{
		get { return string.Empty; }
	}

	public string shopScreenOnListPos1
	{
		get { return string.Empty; }
	}

	public string shopScreenOnListPos2
	{
		get { return string.Empty; }
	}
}
