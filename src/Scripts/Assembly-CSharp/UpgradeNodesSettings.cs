/*
 * Inspector-set display settings for each upgrade type, plus shared colors. GetSetting finds a
 * type in a dictionary built from the settings array on its first call.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class UpgradeNodesSettings : MonoBehaviour {
	
	[Serializable]
	public class UpgradeTypeSetting {
		public UpgradeTreeData.UpgradeType type;
		
		public string iconName = "HUDIconScan";
		public string iconLockName = "HUDIconScan";
		
		public string iconBackName = "Dogtag_upgrade";
		public string iconBackLockName = "Dogtag_upgrade_locked";
	
		public Color backColor = Color.red;

		public float scaleSelected = 1;
		public float scale = 1;
		public float iconScale = 1;
	}
	
	public UpgradeTypeSetting[] settings;
	
	public Color btLockedOutlineColor = Color.grey;
	
	public Color btUpgradedOutlineColor = Color.white;
	
	public Color btAvailableOutlineColor = Color.white;
	
	public Color btLockedColor = Color.grey;
	
	public Color btUpgradedColor = Color.blue;
	
	public Color btFailedColor = Color.red;

	public Color upgradeLockedBackColor = Color.grey;
	
	public Color iconTap2FireColor = Color.blue;	
	
	public Color iconHealthColor = Color.red;
	
	private Dictionary<UpgradeTreeData.UpgradeType, UpgradeTypeSetting> _map;
	
	public UpgradeTypeSetting GetSetting(UpgradeTreeData.UpgradeType type) {
		if (_map == null) {
			// The map is built once, so later changes to settings are not picked up. Duplicate
			// types make ToDictionary throw, and a null array throws as well.
			_map = settings.ToDictionary(s => s.type);
		}
		
		// A type missing from settings throws KeyNotFoundException.
		return _map[type];
	}
}
