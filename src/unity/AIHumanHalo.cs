/*
 * Serializable pair of optional warning-effect prefabs, spawned at a world position with no
 * rotation. The early one also plays the sniper shot warning sound. A missing prefab makes its
 * call do nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class AIHumanHalo
{
	public GameObject PreShootHalo;

	public GameObject PreShootHaloLate;

	public void ShowHalo(Vector3 position)
	{
		if (this.PreShootHalo != null)
		{
			MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_ALLY_SNIPER_SHOOT_WARNING);
			UnityEngine.Object.Instantiate(this.PreShootHalo, position, Quaternion.identity);
		}
	}

	public void ShowHaloLate(Vector3 position)
	{
		if (this.PreShootHaloLate != null)
		{
			UnityEngine.Object.Instantiate(this.PreShootHaloLate, position, Quaternion.identity);
		}
	}
}
