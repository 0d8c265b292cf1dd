/*
 * Runs a gameplay tree from its root node, with every operation delegated to TreeUtils.Traverse
 * and a callback per element kind. _bActive gates Process: nothing runs until Launch sets it, and
 * Terminate clears it.
 */
using System;
using UnityEngine;

[Serializable]
public class GameplayTree : GameplayElement, IActionTree
{
    public GameplayNode _rootNode;

    private bool _bActive;

    public bool IsActive => _bActive;

    /// <summary>
    /// All nodes are deactivated before the root is notified, and the tree is marked active only
    /// after that.
    /// </summary>
    public void Launch()
    {
        TreeUtils.Traverse(_rootNode, n => n.SetActive(false), null, null, null, false);
        _rootNode.Notify();
        _bActive = true;
    }

    public void UseExternals()
    {
        TreeUtils.Traverse(_rootNode, null, a => a.UseExternals(), null, c => c.UseExternals(), false);
    }

    public void Process()
    {
        if (!_bActive)
        {
            return;
        }

        TreeUtils.Traverse(_rootNode, null, a => a.Process(), e => e.CheckCondition(), null, true);
    }

    public void Terminate()
    {
        TreeUtils.Traverse(_rootNode, n => n.Terminate(), a => a.Terminate(), null, c => c.Terminate(), true);
        _bActive = false;
    }

    public void SetVisible(bool visible)
    {
        TreeUtils.Traverse(_rootNode, null, a => a.SetVisible(visible), null, c => c.SetVisible(visible), false);
    }

    public void TraverseNodes(Action<IActionNode> anodeFunc)
        => TreeUtils.Traverse(_rootNode, null, a => anodeFunc(a), null, null, false);

    public void TraverseConditions(Action<IActionCondition> condFunc)
        => TreeUtils.Traverse(_rootNode, null, null, null, c => condFunc(c), false);

    public ITreeNode GetRootNode() => _rootNode;

    /// <summary>
    /// A root that is not a GameplayNode becomes null through the as cast.
    /// </summary>
    public void SetRootNode(ITreeNode gameplayNode)
        => _rootNode = gameplayNode as GameplayNode;
}
