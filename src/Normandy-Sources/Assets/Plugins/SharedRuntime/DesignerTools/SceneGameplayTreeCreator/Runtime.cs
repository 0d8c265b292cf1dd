/*
 * Runs a screenplay graph from a root node stored as an index into the creator's node list. Launch
 * deactivates all nodes, then notifies the root. Process works only after Launch: each call walks
 * the tree, processing action nodes and checking edge conditions. Terminate resets nodes, actions
 * and conditions, then stops processing. The remaining methods pass visitors to
 * TreeUtils.Traverse.
 */
using System;
using UnityEngine;

[Serializable]
public class ScreenplayTree : ScreenplayElement, IActionTree
{
	public int _rootNode;
	private bool _bActive = false;

	public bool IsActive { get { return _bActive; } }

	public void Launch()
	{
		TreeUtils.Traverse(GetRootNode(), n => n.SetActive(false), null, null, null, false);
		GetRootNode().Notify();
		_bActive = true;
	}

	public void Process()
	{
		if(!_bActive)
			return;
		TreeUtils.Traverse(GetRootNode(), null, a => a.Process(), e => e.CheckCondition(), null, true);
	}

	public void UseExternals()
	{
		TreeUtils.Traverse(GetRootNode(), null, a => a.UseExternals(), null,
			c => c.UseExternals(), false);
	}

	public void Terminate()
	{
		TreeUtils.Traverse(GetRootNode(), n => n.Terminate(), a => a.Terminate(), null, c => c.Terminate(), true);
		_bActive = false;
	}

	public void SetVisible(bool visible)
	{
		TreeUtils.Traverse(GetRootNode(), null, a => a.SetVisible(visible), null,
			c => c.SetVisible(visible), false);
	}

	public void TraverseNodes(Action<IActionNode> anodeFunc)
	{
		TreeUtils.Traverse(GetRootNode(), null, a => anodeFunc(a), null, null, false);
	}

	public void TraverseConditions(Action<IActionCondition> condFunc)
	{
		TreeUtils.Traverse(GetRootNode(), null, null, null,	c => condFunc(c), false);
	}

	public ITreeNode GetRootNode()
	{
		// -1 means no root; SetRootNode stores -1 when the node is not a ScreenplayNode in the
		// creator's list.
		return _rootNode == -1 ? null : creator._screenplayNodes[_rootNode];
	}

	public void SetRootNode(ITreeNode gameplayNode)
	{
		_rootNode = creator._screenplayNodes.IndexOf(gameplayNode as ScreenplayNode);
	}
}
