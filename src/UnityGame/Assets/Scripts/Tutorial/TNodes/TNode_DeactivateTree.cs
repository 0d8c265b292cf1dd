/*
 * Tutorial step that, one frame after activation, terminates every node, action and condition
 * under a root and resets edge notifications. It then notifies the root. The root is rootNode if
 * set, otherwise the screenplay node at screenplayRootNode; -1 means there is no root.
 */
using System.Collections;
using UnityEngine;

public class TNode_DeactivateTree : TNode_Base
{
	public GameplayNode rootNode;

	public int screenplayRootNode = -1;

	public new static string GetName()
	{
		return "Tutorial Deactivate Tree";
	}

	public override void Activate()
	{
		base.Activate();
		base.StartCoroutine(this.Deactivate());
	}

	private ITreeNode RootNode()
	{
		ITreeNode result;
		if (this.rootNode)
		{
			ITreeNode rootNode = this.rootNode;
			result = rootNode;
		}
		else if (this.screenplayRootNode == -1)
		{
			result = null;
		}
		else
		{
			result = this.creator._screenplayNodes[this.screenplayRootNode];
		}
		return result;
	}

	private IEnumerator Deactivate()
	{
		// Deferring one frame keeps the traversal out of the activation call that started it.
		yield return null;
		if (this.RootNode() != null)
		{
			TreeUtils.Traverse(this.RootNode(), delegate(ITreeNode g)
			{
				g.Terminate();
			}, delegate(IActionNode a)
			{
				a.Terminate();
			}, delegate(ITreeEdge e)
			{
				e.ResetNotifiedTarget();
			}, delegate(IActionCondition c)
			{
				c.Terminate();
			}, false);
			// Notify comes only after the whole subtree has been terminated.
			this.RootNode().Notify();
		}
		yield break;
	}

	/// <summary>
	/// Draws a line to the referenced root, and only while _visible is set.
	/// </summary>
	protected override void OnDrawGizmos()
	{
		if (!this._visible)
		{
			return;
		}
		base.OnDrawGizmos();
		Gizmos.color = new Color(0.6f, 0.4f, 0.4f);
		if (this.rootNode)
		{
			Gizmos.DrawLine(base.transform.position, this.rootNode.transform.position);
		}
	}
}
