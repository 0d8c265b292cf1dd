/*
 * Holds one upgrade tree built from configuration. Nodes are registered by nodeId with AddNode.
 * Build then links each node to up to three parent ids, picks the root and assigns display
 * columns. Nodes keep no progress of their own: completion and locking questions go through the
 * shared UpgradeManager, which holds per-entity upgrade records and fills a small per-node cache.
 * Build must run after every node of the tree is added, because linking looks parents up by id.
 */
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class UpgradeTreeData 
{
	/// <summary>
	/// Health added per breakthrough node; UpgradeManager.healthTotalBonus multiplies it by the
	/// weapon and suit breakthrough node counts.
	/// </summary>
	public const float BreakThroughHPBonus = 2;

	public string id				{ get ; private set; }
	public int ItemID;
	public NodeData rootNode		{ get ; private set; }

	// List with all nodes
	private Dictionary<string,NodeData> _nodes = new Dictionary<string,NodeData>(32);

	public UpgradeTreeData(string id_)
	{
		id = id_;
	}

	#region N O D E  I N T E R F A C E
	public IEnumerable<NodeData> GetAllNodes() { return _nodes.Values;}
	public int GetAmountOfAllNodes() { return _nodes.Values.Count; }

	/// <summary>
	/// A node counts as locked when it has parents and none of its parents or children is completed
	/// for that weapon. Copying into a List is what makes FindAll available.
	/// </summary>
	public IEnumerable<NodeData> GetAllLockedNodes(string weaponName) { return new List<NodeData>(_nodes.Values).FindAll((n)=>n.IsLocked(weaponName));}
	public IEnumerable<NodeData> GetAllCompletedNodes(string weaponGameId) { return new List<NodeData>(_nodes.Values).FindAll((n) => n.IsCompleted(weaponGameId)); }
	public int GetAmountOfCompletedNodes(string weaponGameId) { return new List<NodeData>(_nodes.Values).FindAll((n) => n.IsCompleted(weaponGameId)).Count; }

	public bool HasNode(string nodeId) { return _nodes.ContainsKey(nodeId); }
	/// <summary>
	/// Throws KeyNotFoundException for an unknown id; call HasNode first when the id may be absent.
	/// </summary>
	public NodeData GetNode(string nodeId) { return _nodes[nodeId]; }

	public int GetNodesCountOfType(UpgradeType type)
	{
		int amount = 0;
		foreach (var item in _nodes)
		{
			if (item.Value.GetUpgradeType() == type) amount++;
		} 
		return amount;
	}

	public IEnumerable<NodeData> GetCompletedNodesOfType(UpgradeType type, string entityId) 
	{ return new List<NodeData>(_nodes.Values).FindAll((n) => n.IsCompleted(entityId) && n.GetUpgradeType() == type); }

	public int GetCompletedNodesCountOfType(UpgradeType type, string entityId)
	{
		int amount = 0;
		foreach (var item in _nodes)
		{
			if (item.Value.GetUpgradeType() == type && item.Value.IsCompleted(entityId)) amount++;
		}
		return amount;
	}
	#endregion

	#region T R E E  I N T E R F A C E
	/// <summary>
	/// Dictionary.Add throws on a duplicate nodeId, so each id may appear only once per tree.
	/// </summary>
	public void AddNode(NodeData node) { _nodes.Add(node.nodeId, node); }
	/// <summary>
	/// A node's own parents are connected in the same iteration, before IsRoot is checked, so the
	/// check already sees them. AddChild ignores repeats, so a second Build adds no duplicate
	/// links. If several nodes have no parents, the last one enumerated becomes rootNode.
	/// </summary>
	public void Build() 
	{		
		rootNode = null;
		foreach(var item in _nodes)
		{
			var node = item.Value;
			ConnectNode(node.parentNode1, node);
			ConnectNode(node.parentNode2, node);
			ConnectNode(node.parentNode3, node);

			if (node.IsRoot())
			{
				if(rootNode != null)
				{ // there is no need to stop, but we go with inconsistent configs in assumption we might have multiple roots in the future.
				}
				rootNode = node;
			}
		}

		// for now we expect to have single root
		rootNode.CalcPos();
	}

	void ConnectNode(string parentId, NodeData node)
	{
		// Empty or null parent slots are skipped; a non-empty id that is not in this tree throws
		// KeyNotFoundException.
		if (!string.IsNullOrEmpty(parentId))
		{
			var parent = _nodes[parentId];
			parent.AddChild(node);
		}
	}
	#endregion

	[System.Serializable()]
	public abstract class NodeData
	{
		// for xml serialization
		[XmlAttribute("id")]		public string id;
		[XmlAttribute("nodeId")]	public string nodeId;
		[XmlAttribute("treeId")]	public string treeId;

		[XmlAttribute("nameId")]		public string nameId;
		[XmlAttribute("descriptionId")] public string descriptionId;

		// parents
		[XmlAttribute("parentNode1")] public string parentNode1;
		[XmlAttribute("parentNode2")] public string parentNode2;
		[XmlAttribute("parentNode3")] public string parentNode3;

		[XmlAttribute("posRow")]		public int posRow;
		/// <summary>
		/// -1 marks a column not given in the config; CalcPos fills it in from the parent.
		/// </summary>
		[XmlAttribute("posCol")]		public int posCol=-1;

		[XmlAttribute("price1")]		public int price1;
		[XmlAttribute("currency1")]		public string currency1;

		[XmlAttribute("price2")]		public int price2;
		[XmlAttribute("currency2")]		public string currency2;

		[XmlAttribute("upgradeTime")]	public int upgradeTime;

		[XmlAttribute("instantHC")]		public int instantHC = 1;
		[XmlAttribute("optionalPrice")]	public int optionalPrice = 50;

		// for dfs traversal
		[System.NonSerialized()][XmlIgnore()]	public bool visited;

		// parents
		private List<NodeData> _parents = new List<NodeData>(4);
		// childs
		private List<NodeData> _childs = new List<NodeData>(4);

		#region H E L P E R S
		[XmlIgnore()]	public string name { get { return Zenmetor.Localization.Strings.GetString(nameId); } }
		[XmlIgnore()]	public string description { get { return Zenmetor.Localization.Strings.GetString(descriptionId); } }
		[XmlIgnore()]	public float upgradeInPercentage 
		{ 
			get 
			{
				float percentage = 0;
				return percentage;
			} 
		}
		[XmlIgnore()]	public List<NodeData> parents { get { return _parents;} }
		[XmlIgnore()]	public List<NodeData> childs { get { return _childs; } }

		/// <summary>
		/// Parents are filled only through AddChild during Build, so before Build every node
		/// reports itself as a root.
		/// </summary>
		public bool IsRoot() { return _parents.Count == 0; }
		public virtual UpgradeType GetUpgradeType() { return UpgradeType.None; }
		public virtual float GetUpgradeGUIParamAdd(UpgradeStatsType type) { return 0f; }
		#endregion

		#region C O U N T  T R E E  S U M M
		/// <summary>
		/// UpgradeManager.GetSummaryUpgrade raises summedNodesMax for every eligible node;
		/// summedNodes grows only through Sum for completed ones.
		/// </summary>
		[XmlIgnore()]	public int summedNodesMax { get; set; }
		[XmlIgnore()]	public int summedNodes { get; private set; }

		public NodeData()
		{
			summedNodes = 0;			
			summedNodesMax = 0;
		}

        /// <summary>
        /// The base ignores the passed node and counts one whenever ShouldCountThisNode allows.
        /// </summary>
        public virtual void Sum(NodeData node)
        {
			if (ShouldCountThisNode())
				summedNodes++;			
		}

		public virtual bool ShouldCountThisNode() { return true; }

		#endregion

		#region T R E E  S U P P O R T
		/// <summary>
		/// Keeps both directions in step: the child joins this node's child list and this node
		/// joins the child's parent list, each at most once.
		/// </summary>
		public void AddChild(NodeData node)
		{
			if (!_childs.Contains(node))
			{
				_childs.Add(node);
			}

			node.AddParent(this);
		}

		void AddParent(NodeData node)
		{
			if (!_parents.Contains(node))
			{
				_parents.Add(node);
			}
		}

		public void CalcPos() { CalcPos(0); }
		/// <summary>
		/// Walks depth first from this node. An unset child column becomes the parent column plus 2
		/// when both share a row, otherwise plus 1. For example, a parent at column 3, row 1 puts a
		/// row-1 child at 5 and a row-2 child at 4. A child reached through several parents is
		/// walked again each time but keeps the column it got first.
		/// </summary>
		private bool CalcPos(int d)
		{
			foreach (var child in _childs)
			{
				// make sure child is on right from parent
				if (child.posCol < 0)
				{
					child.posCol = posCol + (child.posRow == posRow ? 2 : 1);
				}

				var connected = child.CalcPos(d + 1);
			}

			return true;
		}
		#endregion

		#region U P G R A D E  I N T E R F A C E
		/// <summary>
		/// Per-node cache of the last upgrade record found for an entity; UpgradeManager.GetUpgrade
		/// fills it.
		/// </summary>
		[XmlIgnore()]	public string _lastEntityID = string.Empty;
		[XmlIgnore()]	public UpgradeManager.Upgrade _lastUpgrade;

		/// <summary>
		/// Uses the cached record when it belongs to the same entity. Otherwise it asks
		/// UpgradeManager, which also fills the cache on a match.
		/// </summary>
		public virtual bool IsCompleted(string entityId)
		{
			if (_lastEntityID == entityId && _lastUpgrade != null)
				return _lastUpgrade.completed;

			return MainSingleton.UpgradeManager.IsUpgraded(entityId, this);
		}

		public bool IsLocked(string weapon)
		{
			foreach (var n in parents)
			{
				if (n.IsCompleted(weapon))
					return false;
			}
			foreach (var n in childs)
			{
				if (n.IsCompleted(weapon))
					return false;
			}

			// Nodes with no parents are never locked, and any completed neighbour, parent or
			// child, unlocks a node.
			return parents.Count > 0;
		}

		public UpgradeManager.Upgrade RunUpgrade(string weapon)
		{
			return MainSingleton.UpgradeManager.RunUpgrade(weapon, this);
		}

		public void CompleteUpgrade(string weapon)
		{
			var upgrade = MainSingleton.UpgradeManager.GetUpgrade(weapon, this);
			CompleteUpgrade(ref upgrade, weapon);
		}

		/// <summary>
		/// When no record exists yet, one is started first. It is then completed, and a forced
		/// Update saves all upgrades and refreshes the matching weapons.
		/// </summary>
		public void CompleteUpgrade(ref UpgradeManager.Upgrade upgrade, string weapon)
		{
			if (upgrade == null)
			{
				upgrade = RunUpgrade(weapon);
			}

			upgrade.Complete();
			MainSingleton.UpgradeManager.Update(true);
		}
		#endregion

		public override string ToString()
		{
			return "NodeData: " + nodeId + " tree: " + treeId;
		}

		public virtual string GetDescription()
		{
			// NOTE: upgrade description overriden for every upgradetype
			return string.Empty;
		}
	}
				
	/// <summary>
	/// Each override only calls the base, so behaviour matches NodeData; UpgradeManager uses this
	/// type as the accumulator for the stats tree summary.
	/// </summary>
	public class StatNodeData : NodeData
	{
		public StatNodeData() : base()
		{			
		}

		public override void Sum(NodeData node_)
		{
			base.Sum(node_);
		}

		public override bool ShouldCountThisNode()
		{
			return base.ShouldCountThisNode();			
		}

		public override UpgradeType GetUpgradeType()
		{
			return base.GetUpgradeType();
		}

		public override bool IsCompleted(string entityId)
		{
			return base.IsCompleted(entityId);
		}
	}

	public enum UpgradeType
	{
		None,
		Precision,
		Scope,
		Magazine,
		Impact,
		Stability,
		Explosive,
		Firepower,
		Haste,
		Propulsion
	}

	/// <summary>
	/// Selects which value GetUpgradeGUIParamAdd reports; UpgradeManager asks for Zoom.
	/// </summary>
	public enum UpgradeStatsType
	{
		None,
		Power,
		Damage,
		Recoil,
		ClipSize,
		Zoom,
		Sway,
		FireRate,
		ProjectileSpeed,
		Radius,
	}
}
