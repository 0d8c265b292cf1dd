/*
 * Keeps upgrade progress per entity: it builds the trees from WeaponUpgradesConfig, loads saved
 * records, and answers completion, timing and summary queries. Records live in upgrades, a map
 * from entity id to node id to Upgrade, which Update persists. Each Upgrade runs a server timer
 * and switches to completed when the timer expires. Init must run before queries, since lookups
 * read upgradeTrees. Two one-entry caches (last entity map, last tree) and a per-node cache on
 * NodeData shorten repeated lookups. Completion reaches weapons through Refresh, which calls
 * RefreshUpgradeData on the weapon whose StringId equals the entity id.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class UpgradeManager 
{
	public Dictionary<string, UpgradeTreeData> upgradeTrees;
	/// <summary>
	/// The outer key is the entity id and the inner key the node id, so an entity holds at most one
	/// record per node, and a rerun replaces it.
	/// </summary>
	public XmlDictionary<string, XmlDictionary<string, Upgrade>> upgrades = new XmlDictionary<string, XmlDictionary<string, Upgrade>>();
    public const string StatsTreeId = "stats";
	public const string StatsEntityId = "player";
	
	[Serializable]
	public class Upgrade
	{
		public string treeId;
		public string nodeId;
		public bool completed;
		public long finishTime;

		public string timerId;
		public string entityId;
		
		// serializatoin end
		ServerTimer _serverTimer;

		[XmlIgnore()]
		public bool completePlayed = true;

		public Upgrade() { }

		/// <summary>
		/// duration is in ticks. Zero or a negative value completes the record at once, with no
		/// timer.
		/// </summary>
		public Upgrade(string entityId, string treeId_, string nodeId_, long duration)
		{
			treeId = treeId_;
			nodeId = nodeId_;
			this.entityId = entityId;
			if (0 < duration)
			{
				StartTimer(duration);
			}
			else
			{
				Complete();
			}
		}

		#region T I M E R S
		public TimeSpan GetUpgradeTimeLeft()
		{
			if(completed == false)
				return serverTimer.RestTime;

			return TimeSpan.Zero;
		}

		/// <summary>
		/// Reading serverTimer may recreate a missing timer from finishTime, so this query and
		/// GetUpgradeTimeLeft can start one.
		/// </summary>
		public bool IsUpgrading()
		{
			return !completed && serverTimer.IsDone == false;
		}

        /// <summary>
        /// Did we started the api timer ? Timers don't start until we have a connection.
        /// </summary>
        public bool IsStarted() 
        {
            return serverTimer.IsStarted;
        }

		/// <summary>
		/// completePlayed is cleared so that GetJustCompletedUpgrade reports this record; the timer
		/// is removed by its stored id.
		/// </summary>
		public void Complete()
		{
			completed = true;
            completePlayed = false;

			MainSingleton.ServerTimers.RemoveTimer(timerId);
			GameMessenger.Send(GameMessenger.Messages.UpgradeComplete, this);
		}

		/// <summary>
		/// Returns true only on the change to completed, never for a record that was already
		/// completed.
		/// </summary>
		public bool UpdateState()
		{
			if (completed == false && serverTimer.IsDone)
			{
				Complete();
				return true;
			}
			return false;
		}

		// Getters
		public UpgradeTreeData.NodeData GetNodeData()
		{
			return MainSingleton.UpgradeManager.upgradeTrees[treeId].GetNode(nodeId);
		}

		/// <summary>
		/// Resolves the timer lazily by timerId. If the timer service does not know it, a new timer
		/// is started for the time left until finishTime, read as DateTime ticks. If that moment
		/// has already passed, 30 seconds are used instead, so an overdue record still finishes
		/// through its timer.
		/// </summary>
		ServerTimer serverTimer
		{
			get
			{
				if (_serverTimer == null)
				{
					_serverTimer = MainSingleton.ServerTimers.GetTimer(timerId);
					if (_serverTimer == null)
					{
						// Start Timer from Save File
						long ticks = (new DateTime(finishTime) - ServerTimeHelper.GetUtcTimeSafely()).Ticks;
						if (ticks < 0)
						{
							ticks = new TimeSpan(0, 0, 30).Ticks;
						}
						StartTimer(ticks);
					}
				}
				return _serverTimer;
			}
		}

		/// <summary>
		/// The timer id is stored so the timer can be found again later and removed on completion.
		/// </summary>
		void StartTimer(long duration)
		{
			_serverTimer = MainSingleton.ServerTimers.StartTimer(duration, "Upgrades_" + treeId + "_" + nodeId);
			timerId = _serverTimer.Id;
		}
		#endregion
	}

	[XmlIgnore()]
	private XmlDictionary<string, Upgrade> _lastUpgrade;
	[XmlIgnore()]
	private string _lastEntityId = string.Empty;
	[XmlIgnore()]
	private string _lastTreeId = string.Empty;
	[XmlIgnore()]
	private UpgradeTreeData _lastUpgradeTreeData;

	#region S T A T S
	public int healthUpgradesCompleted { get; private set; }
	public int scanUpgradesCompleted { get; private set; }
	public int pointShootingUpgradesCompleted { get; private set; }

	public int healthUpgradesTotal { get; private set; }
	public int scanUpgradesTotal { get; private set; }
	public int pointShootingUpgradesTotal { get; private set; }

	/// <summary>
	/// Example: a base bonus of 10 with 3 weapon and 1 suit breakthrough nodes gives 10 + 4 * 2 =
	/// 18.
	/// </summary>
	public float healthTotalBonus { get { return healthUpgradesTotalBonus + ((weaponsBTNodesCount + suitBTNodesCount) * UpgradeTreeData.BreakThroughHPBonus); } }
	private float healthUpgradesTotalBonus { get; set; }
	public int weaponsBTNodesCount { get; set; }
	public int suitBTNodesCount { get; set; }
	#endregion

	/// <summary>
	/// Writes the whole map through the cached storage and then flushes it.
	/// </summary>
	public static void WriteUpgradesToSave(XmlDictionary<string, XmlDictionary<string, Upgrade>> upgrades)
	{
		StorageManagerCached.WriteCached("Upgrades", upgrades);
        StorageManagerCached.Flush();
	}

	public static XmlDictionary<string, XmlDictionary<string, Upgrade>> ReadUpgradesFromSave()
	{
		XmlDictionary<string, XmlDictionary<string, Upgrade>> upgrades = new XmlDictionary<string, XmlDictionary<string, Upgrade>>();
		upgrades = StorageHelper.ReadXml("Upgrades", upgrades);
		return upgrades;
	}

	/// <summary>
	/// Trees load once; later calls do nothing while upgradeTrees is set.
	/// </summary>
	public void Init()
	{
		if (upgradeTrees == null)
		{
			ReloadUpgradeTrees();
		}
	}

	/// <summary>
	/// The order matters. Nodes are grouped by treeId into trees, every tree is built, saved
	/// records are read, and only then are weapons told to refresh, so they see complete trees and
	/// records.
	/// </summary>
	void ReloadUpgradeTrees()
	{
        upgradeTrees = new Dictionary<string, UpgradeTreeData>();
        WeaponUpgradesConfig config = WeaponUpgradesConfig.LoadInstance();

		for (int i = 0, count = config.items.Count; i < count; ++i)
		{
			WUData item = config.items[i];
			var node = item.WeaponNodeData;
            node.data = item;

			UpgradeTreeData upgradeTree = null;
			// The first node naming a treeId creates that tree; later nodes with the same treeId
			// join it.
			if (false == GetUpgradeTreeDataByTreeId(node.treeId, out upgradeTree))
			{
				upgradeTree = new UpgradeTreeData(node.treeId);
				upgradeTrees.Add(upgradeTree.id, upgradeTree);
			}

			upgradeTree.AddNode(node);
		}

		foreach (var item in upgradeTrees)
		{
			item.Value.Build();
		}
		
		upgrades = ReadUpgradesFromSave();

		// Tell all the weapons we're here:
		for (int i = 0; i < Singleton<WeaponManager>.Instance.Weapons.Count; i++)
		{
			PlayerWeaponData weapon = Singleton<WeaponManager>.Instance.Weapons[i];
			if (weapon == null)
				continue;
			weapon.RefreshUpgradeData();
		}
	}

	void WeaponsLoad(ref Dictionary<string, UpgradeTreeData.NodeData> obj, string path)
	{
		using (System.IO.StreamReader reader = new System.IO.StreamReader(path))
		{
			var serializer = new XmlSerializer(typeof(Dictionary<string, UpgradeTreeData.NodeData>));
			// Replaces the caller's reference with the deserialized dictionary.
			obj = (Dictionary<string, UpgradeTreeData.NodeData>)serializer.Deserialize(reader);
		}
	}
	
	#region H E L P E R S
	/// <summary>
	/// True only when a record exists for this exact node and entity and is completed.
	/// </summary>
	public bool IsUpgraded(string entityId, UpgradeTreeData.NodeData node)
	{
		var upgrade = GetUpgrade(entityId, node);
		if (upgrade != null && upgrade.completed)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Takes the largest remaining time among running upgrades, not their sum. Upgrades with 5 and
	/// 12 minutes left give 12, and the result is 0 when none run.
	/// </summary>
	public float GetTotalUpgradeTimeLeftInMinutes()
	{
		float totalTimeLeft = 0;

		foreach (KeyValuePair<string, XmlDictionary<string, Upgrade>> pair in upgrades)
		{
			foreach (var upgrade in pair.Value.Values)
			{
				if (upgrade.IsUpgrading())
				{
					TimeSpan difference = upgrade.GetUpgradeTimeLeft();
                    float timeLeftSpan = (float)difference.TotalMinutes;
					if (totalTimeLeft < timeLeftSpan)
						totalTimeLeft = timeLeftSpan;
				}
			}
		}

		return totalTimeLeft;
	}

	/// <summary>
	/// Note: This function has side effect and should be called only once.
	/// </summary>
	public Upgrade GetJustCompletedUpgrade(ref string entityId)
	{
		foreach (KeyValuePair<string, XmlDictionary<string, Upgrade>> pair in upgrades)
		{
			foreach (var upgrade in pair.Value.Values)
			{
				if (upgrade.completed && upgrade.completePlayed == false)
				{
					entityId = pair.Key;
					return upgrade;
				}
			}
		}
		return null;
	}

	public int GetTotalUpgradesInProcessCount()
	{
		int amount = 0;
		foreach (KeyValuePair<string, XmlDictionary<string, Upgrade>> pair in upgrades)
		{
			foreach (var upgrade in pair.Value.Values)
			{
				if (upgrade.IsUpgrading())
				{
					amount++;
				}
			}
		}
		return amount;
	}


	/// <summary>
	/// Returns the cached map when the entity matches the last successful lookup.
	/// </summary>
	public bool GetUpgradeByEntityId(string entityId, out XmlDictionary<string, Upgrade> upgrade)
	{
		if (_lastEntityId == entityId && _lastUpgrade != null)
		{
			upgrade = _lastUpgrade;
			return true;
		}

		var res = upgrades.TryGetValue(entityId, out upgrade);
		_lastUpgrade = upgrade;
		_lastEntityId = entityId;
		return res;
	}

	public bool GetUpgradeTreeDataByTreeId (string treeId, out UpgradeTreeData upgradeTreeData)
	{
		if (_lastTreeId == treeId && _lastUpgradeTreeData != null)
		{
			upgradeTreeData = _lastUpgradeTreeData;
			return true;
		}

		var res = upgradeTrees.TryGetValue (treeId, out upgradeTreeData);
		_lastUpgradeTreeData = upgradeTreeData;
		_lastTreeId = treeId;
		return res;
	}

	/// <summary>
	/// Counts one entity's records whose timers are still running; returns 0 for an unknown entity.
	/// </summary>
	public int GetUpgradesInProcessCount(string entityId)
	{
		XmlDictionary<string, Upgrade> upgrade = null;
		GetUpgradeByEntityId(entityId, out upgrade);
		if (upgrade != null)
		{
			return upgrade.Count(u => u.Value.IsUpgrading());
		}
		return 0;
	}

	/// <summary>
	/// Checks the node's own cache first, then the entity map keyed by nodeId. Because that key
	/// carries no tree, a record is accepted, and cached on the node, only when its treeId matches
	/// too.
	/// </summary>
	public Upgrade GetUpgrade(string entityId, UpgradeTreeData.NodeData node)
	{
		if (node != null)
		{
			// cache lookup
			if (node._lastEntityID == entityId && node._lastUpgrade != null)
				return node._lastUpgrade;

			XmlDictionary<string, Upgrade> upgrade = null;
			GetUpgradeByEntityId(entityId, out upgrade);
			if (upgrade != null)
			{
				Upgrade _uprade = null;
				upgrade.TryGetValue(node.nodeId, out _uprade);
				if (_uprade != null)
				{
					if (_uprade.nodeId == node.nodeId && _uprade.treeId == node.treeId)
					{
						node._lastEntityID = entityId;
						node._lastUpgrade = _uprade;

						return _uprade;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Any existing record for this node and entity is replaced. upgradeTime is in seconds and is
	/// converted to ticks, so 60 seconds become 600,000,000 ticks, and 0 completes the record
	/// immediately. The forced Update then saves everything.
	/// </summary>
	public Upgrade RunUpgrade(string entityId, UpgradeTreeData.NodeData node)
	{
		XmlDictionary<string, Upgrade> upgrade = null;
		GetUpgradeByEntityId(entityId, out upgrade);
		if (upgrade == null)
		{
			upgrade = new XmlDictionary<string, Upgrade>();
			upgrades.Add(entityId, upgrade);
		}

		long startTime = TimeSpan.FromSeconds(node.upgradeTime).Ticks;

		var u = new Upgrade(entityId, node.treeId, node.nodeId, startTime);
		upgrade[node.nodeId] = u;

		Update(true);

		return u;
	}

	/// <summary>
	/// Only an entity id that matches a weapon StringId leads to a refresh; any other id returns
	/// without effect.
	/// </summary>
	private void Refresh(string entityId)
	{
		UpgradeRefresh updateRefreshDelegate = null;

		PlayerWeaponData weaponRef = Singleton<WeaponManager>.Instance.Weapons.Find(w => w.StringId == entityId);
		if (weaponRef == null)
		{
			return;
		}

		updateRefreshDelegate = new UpgradeRefresh(weaponRef.RefreshUpgradeData);	
		if (updateRefreshDelegate == null)
		{
			return;
		}
		
		updateRefreshDelegate();
	}

	public delegate void UpgradeRefresh();

	/// <summary>
	/// Unforced calls run only when Util.DoRarely allows. Each record whose timer has just expired
	/// is completed, and a forced call also refreshes for every completed record, so one weapon may
	/// refresh several times. Saving happens on any change or any forced call.
	/// </summary>
	public void Update(bool force)
	{
		if (force == false && Util.DoRarely(this, "updating_upgrades") == false)
		{
			return;
		}

		bool updated = false;
		foreach (KeyValuePair<string, XmlDictionary<string, Upgrade>> upgradesForEntityId in upgrades)
		{
			foreach (var upgradeItem in upgradesForEntityId.Value)
			{					
				var upgrade = upgradeItem.Value;

				if (upgrade.UpdateState())
				{
					Refresh(upgradesForEntityId.Key);
					updated = true;
				}
                else if (force && upgrade.completed)
                {
                    Refresh(upgradesForEntityId.Key);
					updated = true;
                }
			}
		}
		
		if (updated || force)
		{
			WriteUpgradesToSave(upgrades);
		}
	}

	/// <summary>
	/// Builds a fresh T as an accumulator. Nodes of type None or excluded by ShouldCountThisNode
	/// are skipped, every remaining node raises summedNodesMax, and completed ones go through Sum.
	/// An unknown treeId returns the empty accumulator.
	/// </summary>
	public T GetSummaryUpgrade<T>(string treeId, string entityId) where T : UpgradeTreeData.NodeData, new()
	{
		// we expect trees to be initalized always on this point
		T grand_total = new T();
		UpgradeTreeData treeData;
		GetUpgradeTreeDataByTreeId(treeId, out treeData);
		if (treeData != null)
		{
			foreach (var node in treeData.GetAllNodes())
			{
				if (node.GetUpgradeType() == UpgradeTreeData.UpgradeType.None || node.ShouldCountThisNode() == false)
				{
					continue;
				}

				grand_total.summedNodesMax++;

				// everything
				if (node.IsCompleted(entityId))
				{
					grand_total.Sum(node);
				}
			}
		}

		return grand_total;
	}
	
	public WeaponNodeData GetSummaryWeaponUpgrade(string gameId)
	{
		WeaponNodeData grand_total = null;
		var weapon = Singleton<WeaponManager>.Instance.GetWeaponById(gameId);
		if (weapon != null)
		{
			grand_total = GetSummaryUpgrade<WeaponNodeData>(weapon.UpgradeTreeId, weapon.StringId);
		}
		return grand_total;
	}
	
	/// <summary>
	/// Builds a cumulative list that starts at 0. Each completed counted node with a positive value
	/// appends the running total, so values 0.5 then 1.0 give [0, 0.5, 1.5]. The order follows the
	/// tree's node enumeration.
	/// </summary>
	public List<float> GetListGUIParamAddByUpgradeType (string treeId, string entityId, UpgradeTreeData.UpgradeStatsType upgradeType) {
		List<float> resultList = new List<float>();
		UpgradeTreeData treeData;
		GetUpgradeTreeDataByTreeId(treeId, out treeData);
		float totalAddZoom = 0f;
		resultList.Add(0f);
		if (treeData != null)
		{
			foreach (var node in treeData.GetAllNodes())
			{
                if (node.ShouldCountThisNode() == false)
				{
					continue;
				}
								
				if (node.IsCompleted(entityId)) {
					
					var zoomUpgradeAdd = node.GetUpgradeGUIParamAdd(upgradeType);
					
					// when param is there
					if (zoomUpgradeAdd > 0) {
						totalAddZoom += zoomUpgradeAdd;
						resultList.Add (totalAddZoom);
					}
				}
			}
		}
		
		return resultList;
	}
	
	public List<float> GetZoomUpgradeStep(string gameId)
	{
		List<float> grand_total = new List<float>();
		var weapon = Singleton<WeaponManager>.Instance.GetWeaponById(gameId);
		if (weapon != null)
		{
			grand_total = GetListGUIParamAddByUpgradeType(weapon.UpgradeTreeId, weapon.StringId, UpgradeTreeData.UpgradeStatsType.Zoom);
		}
		return grand_total;
	}

	/// <summary>
	/// The tree and entity ids come from PlayerData, not from the constants on this class.
	/// </summary>
	public UpgradeTreeData.StatNodeData GetSummaryStatsUpgrade()
	{
		return GetSummaryUpgrade<UpgradeTreeData.StatNodeData>(MainSingleton.PlayerData.StatsTreeId, MainSingleton.PlayerData.StatsEntityId);
	}

	public int GetSuitUpgradesLevel()
	{
		return GetSummaryStatsUpgrade().summedNodes;
	}

	/// <summary>
	/// Sums every given node into a new WeaponNodeData without checking completion, so callers pass
	/// nodes they have already filtered.
	/// </summary>
	public WeaponNodeData GetSummaryUpgradeForNodes(IEnumerable<UpgradeTreeData.NodeData> nodes)
	{
		WeaponNodeData grand_total = new WeaponNodeData();

		foreach (var node in nodes)
		{
			grand_total.Sum(node);
		}

		return grand_total;
	}

	/// <summary>
	/// Builds one summary per upgrade type, leaving out None and Impact, from the completed nodes.
	/// It orders them by data.guiPowerAdd, highest first, and returns the top one. Returns null
	/// when the weapon or its tree is not found.
	/// </summary>
	public WeaponNodeData GetMostPowerfulComletedNode(string weaponGameId)
	{
		WeaponNodeData result = null;
		var weapon = Singleton<WeaponManager>.Instance.GetWeaponById(weaponGameId);
		if (weapon != null)
		{
			UpgradeTreeData upgradeTreeData = null;
			if (GetUpgradeTreeDataByTreeId(weapon.UpgradeTreeId, out upgradeTreeData))
			{
				var explosiveData = GetSummaryUpgradeForNodes(upgradeTreeData.GetCompletedNodesOfType(UpgradeTreeData.UpgradeType.Explosive, weapon.Id));
				var precisionlData = GetSummaryUpgradeForNodes(upgradeTreeData.GetCompletedNodesOfType(UpgradeTreeData.UpgradeType.Precision, weapon.Id));
				var scopeData = GetSummaryUpgradeForNodes(upgradeTreeData.GetCompletedNodesOfType(UpgradeTreeData.UpgradeType.Scope, weapon.Id));
				var magazineData = GetSummaryUpgradeForNodes(upgradeTreeData.GetCompletedNodesOfType(UpgradeTreeData.UpgradeType.Magazine, weapon.Id));
				var stabilityData = GetSummaryUpgradeForNodes(upgradeTreeData.GetCompletedNodesOfType(UpgradeTreeData.UpgradeType.Stability, weapon.Id));
				var firepowerData = GetSummaryUpgradeForNodes(upgradeTreeData.GetCompletedNodesOfType(UpgradeTreeData.UpgradeType.Firepower, weapon.Id));
				var hasteData = GetSummaryUpgradeForNodes(upgradeTreeData.GetCompletedNodesOfType(UpgradeTreeData.UpgradeType.Haste, weapon.Id));
				var propulsionData = GetSummaryUpgradeForNodes(upgradeTreeData.GetCompletedNodesOfType(UpgradeTreeData.UpgradeType.Propulsion, weapon.Id));

				var list = new List<WeaponNodeData>() { explosiveData, precisionlData, scopeData, magazineData, stabilityData, firepowerData, hasteData, propulsionData };

				List<WeaponNodeData> sortedL = new List<WeaponNodeData>(list.OrderByDescending( w => w.data.guiPowerAdd));
				return sortedL[0];
			}
		}
		return result;
	}
	#endregion
}
