/*
 * Editing contract for action trees: create trees, nodes and conditions, wire conditions to target
 * nodes, connect edges by position within a tolerance, and repair the tree.
 */
using System;
using UnityEngine;

public interface ITreeCreator
{
	void CreateTree(Type type);
	void CreateDefaultTree(Type rootType, Type middleType, Type endType, Type startCondType, Type endCondType);
	IActionNode CreateNode(Type type);
	IActionCondition CreateConditionForNode(Type conditionType, IActionNode node);
	void ConnectConditionWithTarget(IActionCondition condition, IActionNode node);
	void TryConnectEdge(Vector3 position, IActionCondition editingCondition, float connectEps);
	void RepairTree();
	void InitConditionWithNode(IActionCondition condition, IActionNode node);
}
