/*
 * Links an owner gameplay node to a target node through an optional condition component, and
 * notifies the target once when that condition passes. CheckCondition works on the real flags,
 * while FakeCheckCondition repeats the same steps on copy flags for a dry run; CopyContext seeds
 * the copies from the real state and ResetNotifiedTarget rearms the real one. When
 * RefsGameplayTreeCreator.DestroyStraitRefsOnDestroyGamplayRefs is set, changing or destroying the
 * edge keeps the target's notify count and the owner's child list in step.
 */
using UnityEngine;

[ExecuteInEditMode]
[System.Serializable]
public class GameplayEdge : GameplayElement, ITreeEdge
{
    public GameplayNode _ownerNode;
    public GameplayNode _targetNode;
    public MonoBehaviour _targetNodeCondition;
	bool _hasNotifiedTarget = false;

	//Поле для проверки продукций в тест-плеере.
	bool _wasCheck = false;

	//Поля для таблицы продукций.
	bool _wasCheckCopy = false;
	bool _hasNotifiedTargetCopy = false;

	public IActionCondition GetTargetNodeCondition()
	{
		// A stored component that is not itself an IActionCondition is swapped for the
		// IActionCondition on the same GameObject, so later calls return it directly; if there is
		// none, the field becomes null.
		if (_targetNodeCondition != null &&
			!(_targetNodeCondition is IActionCondition))
		{
			_targetNodeCondition = (MonoBehaviour) _targetNodeCondition.GetComponent(typeof(IActionCondition));
		}
		return _targetNodeCondition != null ? _targetNodeCondition as IActionCondition : null;
	}

	public void SetTargetNode(GameplayNode targetNode)
	{
		// The old target loses one pending notify and the new one gains one, so each target counts
		// the edges aimed at it; a null target only logs a warning and is still stored.
		if (RefsGameplayTreeCreator.DestroyStraitRefsOnDestroyGamplayRefs)
		{
			if (GetTargetNode() != null)
			{
				GetTargetNode().ChangeLeftNotifies(-1);
			}
			if (targetNode)
				targetNode.ChangeLeftNotifies(1);
			else Debug.LogWarning("null target node was set to " + this.name);
		}
		this._targetNode = targetNode;
	}

	public void SetOwnerNode(GameplayNode ownerNode)
	{
		this._ownerNode = ownerNode;
	}


	public GameplayNode GetOwnerNode()
	{
		return _ownerNode;
	}

	public ITreeNode GetTargetNode()
	{
		return _targetNode;
	}

	public void SetOwnerNodeAndCondition(GameplayNode ownerNode, IActionCondition condition)
	{
		_ownerNode = ownerNode;
		_targetNodeCondition = (MonoBehaviour)condition;
	}
			
	public void SetCondition(IActionCondition condition)
	{
		_targetNodeCondition = (MonoBehaviour)condition;
	}

	public void CheckCondition()
	{
		// FirstCheck runs once per armed cycle, before any Check.
		if (_wasCheck == false)
		{
			if (GetTargetNodeCondition() != null) GetTargetNodeCondition().FirstCheck();
			_wasCheck = true;
		}
		// The target is notified at most once until ResetNotifiedTarget, and only while it is
		// inactive; with no condition, the first call that finds it inactive notifies it.
		if (_hasNotifiedTarget == false && _targetNode.IsActive() == false)
		{
			if (GetTargetNodeCondition() == null || GetTargetNodeCondition().Check())
			{
				_hasNotifiedTarget = true;
				_targetNode.Notify();
			}
		}
	}

	public void FakeCheckCondition()
	{
		if (_wasCheckCopy == false)
		{
			if (GetTargetNodeCondition() != null) GetTargetNodeCondition().FirstCheck();
			_wasCheckCopy = true;
		}
		// Same steps as CheckCondition, but it uses IsFakeActive and FakeNotify, so the real flags
		// and the target's real state stay untouched.
		if (_hasNotifiedTargetCopy == false && GetTargetNode().IsFakeActive() == false)
		{
			if (GetTargetNodeCondition() == null || GetTargetNodeCondition().Check())
			{
				_hasNotifiedTargetCopy = true;
				GetTargetNode().FakeNotify();
			}
		}
	}

	/// <summary>
	/// Call before a dry run so it starts from the edge's current real state.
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
        // Undoes the count added in SetTargetNode and detaches the edge from its owner, under the
        // same flag.
        if (_targetNode && RefsGameplayTreeCreator.DestroyStraitRefsOnDestroyGamplayRefs)
        {
            _targetNode.ChangeLeftNotifies(-1);
        }
        if (_ownerNode && RefsGameplayTreeCreator.DestroyStraitRefsOnDestroyGamplayRefs)
        {
            _ownerNode.RemoveChild(this);
        }
    }

    void OnDrawGizmos()
    {
		// Nothing is drawn unless the condition is a Cond_Base that reports itself visible.
		if ((this._targetNodeCondition as Cond_Base) == null || !(this._targetNodeCondition as Cond_Base).IsVisible())
		return;

		float angle1 = 10;
		if (_ownerNode != null && 
			_targetNode == null && 
			_targetNodeCondition != null)
		{
			Gizmos.color = Color.yellow;
			Gizmos.DrawLine(_ownerNode.transform.position, 
			                _targetNodeCondition.transform.position);
		}
		if (_ownerNode != null &&
			_targetNode != null &&
			_targetNodeCondition == null)
		{
			this.transform.position = (_ownerNode.transform.position + _targetNode.transform.position)/2;
			Gizmos.color = Color.yellow;
			Gizmos.DrawLine(_ownerNode.transform.position, 
			                _targetNode.transform.position);
            Gizmos.DrawSphere(this.transform.position, 0.3f);
		}
		else
			if (_ownerNode != null &&
				_targetNode != null &&
				_targetNodeCondition != null)
			{
				// Each direction is a unit vector scaled by zoom, and the lines stop half an
				// offset short of the nodes; with zoom 1, that leaves a 0.5 gap.
				Vector3 offsetTarget = (_targetNodeCondition.transform.position - _targetNode.transform.position).normalized * TreeVisuals.Instance.zoom;
				Vector3 offsetOwner = (_ownerNode.transform.position - _targetNodeCondition.transform.position).normalized * TreeVisuals.Instance.zoom;

				Gizmos.color = Color.yellow;
				Gizmos.DrawLine(_ownerNode.transform.position - offsetOwner/2, 
				                _targetNodeCondition.transform.position);
				Gizmos.DrawLine(_targetNodeCondition.transform.position, 
				                _targetNode.transform.position + offsetTarget/2);

				// Two strokes turned plus and minus 10 degrees about the up axis form an arrowhead
				// at the target end.
				Quaternion q1 = Quaternion.AngleAxis(  angle1, Vector3.up );
				Quaternion q2 = Quaternion.AngleAxis( -angle1, Vector3.up );
				Gizmos.DrawLine(_targetNode.transform.position + offsetTarget/2, 
				                _targetNode.transform.position + q1 * offsetTarget);
				Gizmos.DrawLine(_targetNode.transform.position + offsetTarget/2, 
				                _targetNode.transform.position + q2 * offsetTarget);
			}
    }
}
