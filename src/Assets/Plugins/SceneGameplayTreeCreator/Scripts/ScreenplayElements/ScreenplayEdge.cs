/*
 * A directed link in the screenplay graph. It stores its owner and target nodes as indexes into
 * the creator's node list, together with an optional condition component. CheckCondition calls the
 * condition's FirstCheck once. After that it notifies the target once, when the target is inactive
 * and the condition passes or is absent. FakeCheckCondition runs the same logic against
 * non-serialized copy flags and calls FakeNotify, so CopyContext must seed those flags first. When
 * DestroyStraitRefsOnDestroyGamplayRefs is set, retargeting or destroying the edge adjusts the
 * target's remaining-notify count, and destroying it also unregisters the edge from its owner.
 */
using System;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
public class ScreenplayEdge : ScreenplayElement, ITreeEdge
{
	public int _ownerNode = -1;
	public int _targetNode = -1;
	public MonoBehaviour _targetNodeCondition;

	private bool _hasNotifiedTarget = false;
	private bool _wasCheck = false;

	public IActionCondition GetTargetNodeCondition()
	{
		// If the stored behaviour does not implement IActionCondition, it is replaced by a
		// component on the same object that does, which may be null.
		if(_targetNodeCondition != null && !(_targetNodeCondition is IActionCondition))
			_targetNodeCondition = (MonoBehaviour) _targetNodeCondition.GetComponent(typeof(IActionCondition));
		return _targetNodeCondition == null ? null : _targetNodeCondition as IActionCondition;
	}

	public void SetTargetNode(ScreenplayNode targetNode)
	{
		// The old target expects one notify fewer and the new one expects one more, so each node's
		// count follows the number of edges pointing at it.
		if(RefsGameplayTreeCreator.DestroyStraitRefsOnDestroyGamplayRefs && GetTargetNode() != null)
			GetTargetNode().ChangeLeftNotifies(-1);
		if(RefsGameplayTreeCreator.DestroyStraitRefsOnDestroyGamplayRefs)
		{
			if(targetNode != null)
				targetNode.ChangeLeftNotifies(1);
			else
				Debug.LogWarning("null target node was set to edge");
		}
		// IndexOf yields -1 for a null or unknown node, and GetTargetNode reads -1 as no target.
		_targetNode = creator._screenplayNodes.IndexOf(targetNode);
	}

	public void SetOwnerNode(ScreenplayNode ownerNode)
	{
		_ownerNode = creator._screenplayNodes.IndexOf(ownerNode);
	}

	public ScreenplayNode GetOwnerNode()
	{
		return _ownerNode == -1 ? null : creator._screenplayNodes[_ownerNode];
	}

	public ITreeNode GetTargetNode()
	{
		return _targetNode == -1 ? null : creator._screenplayNodes[_targetNode];
	}

	public void SetOwnerNodeAndCondition(ScreenplayNode ownerNode, IActionCondition condition)
	{
		_ownerNode = creator._screenplayNodes.IndexOf(ownerNode);
		_targetNodeCondition = (MonoBehaviour) condition;
	}

	public void SetCondition(IActionCondition condition)
	{
		_targetNodeCondition = (MonoBehaviour) condition;
	}

	public void CheckCondition()
	{
		if(!_wasCheck)
		{
			if(GetTargetNodeCondition() != null)
				GetTargetNodeCondition().FirstCheck();
			_wasCheck = true;
		}
		// GetTargetNode is dereferenced without a null check, so a target must be set before this
		// runs.
		if(!_hasNotifiedTarget && !GetTargetNode().IsActive())
		{
			if(GetTargetNodeCondition() == null || GetTargetNodeCondition().Check())
			{
				// The flag is set before Notify, so the target receives at most one notify from
				// this edge until ResetNotifiedTarget clears it.
				_hasNotifiedTarget = true;
				GetTargetNode().Notify();
			}
		}
	}

	[NonSerialized] private bool _hasNotifiedTargetCopy = false;
	[NonSerialized] private bool _wasCheckCopy = false;
	public void FakeCheckCondition()
	{
		if(!_wasCheckCopy)
		{
			if(GetTargetNodeCondition() != null)
				GetTargetNodeCondition().FirstCheck();
			_wasCheckCopy = true;
		}
		if(!_hasNotifiedTargetCopy && !GetTargetNode().IsFakeActive())
		{
			if(GetTargetNodeCondition() == null || GetTargetNodeCondition().Check())
			{
				_hasNotifiedTargetCopy = true;
				GetTargetNode().FakeNotify();
			}
		}
	}

	/// <summary>
	/// Run this before FakeCheckCondition so the dry run starts from the real flags instead of
	/// stale copies.
	/// </summary>
	public void CopyContext()
	{
		_wasCheckCopy = _wasCheck;
		_hasNotifiedTargetCopy = _hasNotifiedTarget;
	}

	public void ResetNotifiedTarget()
	{
		_hasNotifiedTarget = false;
		_wasCheck = false;
	}

	void OnDestroy()
	{
		if(GetTargetNode() != null && RefsGameplayTreeCreator.DestroyStraitRefsOnDestroyGamplayRefs)
			GetTargetNode().ChangeLeftNotifies(-1);
		if(GetOwnerNode() != null && RefsGameplayTreeCreator.DestroyStraitRefsOnDestroyGamplayRefs)
			GetOwnerNode().RemoveChild(this);
	}
}
