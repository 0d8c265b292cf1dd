/*
 * Requirement display data and warning marker kinds, whose trailing NUMBER equals 3.
 */
using UnityEngine;


public struct RequirementInfo
{
	public Color color;
	public WeaponType weaponType;
	public float currentWeaponPower;
	public float requirementPower;
	public string textDescr;
}
public enum WarningMarkerType
{
	TANK,
	BAZOOKA,
	GRENADE,
	NUMBER
};
