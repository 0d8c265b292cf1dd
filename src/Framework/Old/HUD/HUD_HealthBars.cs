/*
 * Keeps a reusable pool of enemy health bars and maps each registered non-allied enemy to one bar.
 * AddEnemyHealthBar claims a free pooled bar or creates a new one, and ClearEnemyHealthBar hands
 * it back to the pool. EnemyHealthBarUpdate runs over the whole pool so that only the bar of the
 * current weapon target is shown, refreshed with its position and health. Showing and hiding both
 * go through HUD_Controller.SetStateButton.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HUD_HealthBars
{
	/// <summary>
	/// Maps each enemy to its assigned bar, compared with AIBehaviourCompared. Every bar here is
	/// also a key of _enemiesHealthBars with the flag false.
	/// </summary>
	private Dictionary<AIBehaviour, HUD_EnemyHealthBar> _enemiesHealthBarsDictionary = new Dictionary<AIBehaviour, HUD_EnemyHealthBar>(new AIBehaviour.AIBehaviourCompared());

	/// <summary>
	/// Holds every pooled bar. True means the bar is free for reuse and false means an enemy holds
	/// it.
	/// </summary>
	private Dictionary<HUD_EnemyHealthBar, bool> _enemiesHealthBars = new Dictionary<HUD_EnemyHealthBar, bool>();

	/// <summary>
	/// Counts the enemies that hold a bar, not the pooled bars.
	/// </summary>
	public int GetEnemiesHealthBarsCount()
	{
		return this._enemiesHealthBarsDictionary.Count;
	}

	public void EnemyHealthBarUpdate(HUD_Controller hudController, bool haveTargetEnemy)
	{
		foreach (KeyValuePair<HUD_EnemyHealthBar, bool> keyValuePair in this._enemiesHealthBars)
		{
			if (keyValuePair.Key != null)
			{
				HUD_EnemyHealthBar hud_EnemyHealthBar = keyValuePair.Key;
				if (haveTargetEnemy)
				{
					HUD_EnemyHealthBar hud_EnemyHealthBar2 = null;
					// With no current target, or a target that holds no bar, the match stays null
					// and every bar is hidden.
					if (PlayerWeaponRoot.CurrentWeaponBehaviour.CurrentEnemyTarget != null && this._enemiesHealthBarsDictionary.ContainsKey(PlayerWeaponRoot.CurrentWeaponBehaviour.CurrentEnemyTarget))
					{
						hud_EnemyHealthBar2 = this._enemiesHealthBarsDictionary[PlayerWeaponRoot.CurrentWeaponBehaviour.CurrentEnemyTarget];
					}
					// Bars are compared by reference, so only the bar mapped to the target is
					// shown. All others are hidden, including free ones.
					if (hud_EnemyHealthBar == hud_EnemyHealthBar2)
					{
						this.ShowEnemyHealthBar(hudController, PlayerWeaponRoot.CurrentWeaponBehaviour.CurrentEnemyTarget);
					}
					else
					{
						HUD_HealthBars.HideEnemyHealthBar(hudController, hud_EnemyHealthBar);
					}
				}
				else
				{
					HUD_HealthBars.HideEnemyHealthBar(hudController, hud_EnemyHealthBar);
				}
			}
		}
	}

	public void ShowEnemyHealthBar(HUD_Controller hudController, AIBehaviour aiBehaviour)
	{
		HUD_EnemyHealthBar hud_EnemyHealthBar = null;
		if (this._enemiesHealthBarsDictionary.TryGetValue(aiBehaviour, out hud_EnemyHealthBar))
		{
			Vector3 hintPosition = aiBehaviour.GetHintPosition();
			bool selected = false;
			if (PlayerWeaponRoot.CurrentWeaponBehaviour != null)
			{
				selected = (PlayerWeaponRoot.CurrentWeaponBehaviour.CurrentEnemyTarget == aiBehaviour);
			}
			float healthPercentage = aiBehaviour.HealthPercentage;
			this.ShowEnemyHealthBar(hudController, hud_EnemyHealthBar, healthPercentage, hintPosition, selected);
		}
	}

	private void ShowEnemyHealthBar(HUD_Controller hudController, HUD_EnemyHealthBar enemyHealthBar, float healthPercentage, Vector3 position, bool selected)
	{
		enemyHealthBar.SetPosition(position, hudController.BarUp, hudController.HealthBarUp);
		enemyHealthBar.SetEnemyHealthPercentage(healthPercentage);
		hudController.SetStateButton(enemyHealthBar, false, false);
	}

	public void HideEnemyHealthBar(HUD_Controller hudController, AIBehaviour aiBehaviour)
	{
		HUD_EnemyHealthBar enemyHealthBar = null;
		if (this._enemiesHealthBarsDictionary.TryGetValue(aiBehaviour, out enemyHealthBar))
		{
			HUD_HealthBars.HideEnemyHealthBar(hudController, enemyHealthBar);
		}
	}

	/// <summary>
	/// Hiding passes true as the first flag to SetStateButton, where showing passes false.
	/// </summary>
	private static void HideEnemyHealthBar(HUD_Controller hudController, HUD_EnemyHealthBar enemyHealthBar)
	{
		hudController.SetStateButton(enemyHealthBar, true, false);
	}

	public void AddEnemyHealthBar(HUD_Controller hudController, AIBehaviour aiBehaviour)
	{
		// Allies are skipped, and so are enemies that already hold a bar, so repeated calls never
		// give an enemy a second bar.
		if (aiBehaviour.Ally)
		{
			return;
		}
		if (this._enemiesHealthBarsDictionary.ContainsKey(aiBehaviour))
		{
			return;
		}
		HUD_EnemyHealthBar key = null;
		foreach (KeyValuePair<HUD_EnemyHealthBar, bool> keyValuePair in this._enemiesHealthBars)
		{
			if (keyValuePair.Value)
			{
				key = keyValuePair.Key;
				break;
			}
		}
		if (key != null)
		{
			this._enemiesHealthBars[key] = false;
		}
		else
		{
			// With no free bar, a new one is created under the screen-centre transform with a
			// reset transform. It is named with the pool size plus one, so the third bar gets " -
			// 3", and it starts hidden.
			key = (UnityEngine.Object.Instantiate(hudController.HUDEnemyHealthBarPrefab) as HUD_EnemyHealthBar);
			key.name = key.name + " - " + (this._enemiesHealthBars.Count + 1).ToString();
			key.transform.parent = HUD_Controller.Instance.ScreenCenterTransform;
			key.transform.localPosition = Vector3.zero;
			key.transform.localScale = Vector3.one;
			key.transform.localRotation = Quaternion.identity;
			this._enemiesHealthBars.Add(key, false);
			HUD_HealthBars.HideEnemyHealthBar(hudController, key);
		}
		this._enemiesHealthBarsDictionary.Add(aiBehaviour, key);
	}

	public void ClearAllEnemyHealthBar(HUD_Controller hudController)
	{
		foreach (HUD_EnemyHealthBar hud_EnemyHealthBar in this._enemiesHealthBars.Keys)
		{
			HUD_HealthBars.HideEnemyHealthBar(hudController, hud_EnemyHealthBar);
			UnityEngine.Object.Destroy(hud_EnemyHealthBar.gameObject);
		}
		// Both maps are emptied afterwards, so the pool starts over and later additions create new
		// bars.
		this.Clear();
	}

	public void ClearEnemyHealthBar(HUD_Controller hudController, AIBehaviour aiBehaviour)
	{
		if (!aiBehaviour.Ally)
		{
			HUD_EnemyHealthBar hud_EnemyHealthBar = null;
			if (this._enemiesHealthBarsDictionary.TryGetValue(aiBehaviour, out hud_EnemyHealthBar))
			{
				this._enemiesHealthBarsDictionary.Remove(aiBehaviour);
				// The bar is kept rather than destroyed and flagged free, so the next
				// AddEnemyHealthBar can reuse it.
				this._enemiesHealthBars[hud_EnemyHealthBar] = true;
				HUD_HealthBars.HideEnemyHealthBar(hudController, hud_EnemyHealthBar);
			}
		}
	}

	public void Clear()
	{
		this._enemiesHealthBarsDictionary.Clear();
		this._enemiesHealthBars.Clear();
	}
}
