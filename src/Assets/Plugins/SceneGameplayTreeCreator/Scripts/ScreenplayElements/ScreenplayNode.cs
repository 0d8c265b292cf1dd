/*
 * A graph node that activates after a set number of notifies. Each Notify decrements
 * _leftNotifies; at zero or below, the node becomes active and its action component's Activate
 * runs. _savedLeftNotifies keeps the highest count seen, so Terminate can restore it for another
 * run. Child edges are stored as indexes into the creator's edge list and resolved lazily into a
 * cached list. The fake region mirrors count and active state in copies, seeded by CopyContext,
 * for a dry run that leaves real state untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class ScreenplayNode : ScreenplayElement, ITreeNode
{
	public int _leftNotifies;
	private int _savedLeftNotifies;
	public List<int> _childEdges = new List<int>();
	public bool _active;
	public MonoBehaviour _actionNode;
	private List<ITreeEdge> _cashedChildren;
	private bool _wasTraversed = false;

	public IActionNode GetActionNode()
	{
		if(_actionNode != null && !(_actionNode is IActionNode))
			_actionNode = (MonoBehaviour) _actionNode.GetComponent(typeof(IActionNode));
		return _actionNode == null ? null : _actionNode as IActionNode;
	}

	public List<ITreeEdge> GetChildEdges()
	{
		if (_cashedChildren == null)
			_cashedChildren = _childEdges.ConvertAll(x => creator._screenplayEdges[x]);
		return _cashedChildren;
	}

	public bool IsActive()
	{
		return _active;
	}

	public void SetActive(bool value)
	{
		_active = value;
	}

	public bool WasTraversed()
	{
		return _wasTraversed;
	}

	public void SetTraversed(bool value)
	{
		_wasTraversed = value;
	}

	public void ClampLeftNotifies( int max )
	{
		_leftNotifies = Mathf.Clamp( _leftNotifies, 0, max );
	}

	public void ChangeLeftNotifies( int diff )
	{
		_leftNotifies += diff;
	}

	public void SetActionNode(IActionNode actionNode)
	{
		_actionNode = (MonoBehaviour) actionNode;
	}

	#region Child edges

	public void AddChild(ScreenplayEdge edge)
	{
		// Duplicates are ignored; an edge missing from the creator's list is stored as -1, which
		// ClearEmptyChildren strips.
		if(!_childEdges.Contains(creator._screenplayEdges.IndexOf(edge)))
		{
			_childEdges.Add(creator._screenplayEdges.IndexOf(edge));
			_cashedChildren = null;
		}
	}

	public void RemoveChild(ScreenplayEdge edge)
	{
		_childEdges.Remove(creator._screenplayEdges.IndexOf(edge));
		_cashedChildren = null;
	}

	public void ClearEmptyChildren()
	{
		_childEdges.RemoveAll(x => x == -1);
	}

	public bool IsInChildren(ScreenplayEdge edge)
	{
		return _childEdges.Contains(creator._screenplayEdges.IndexOf(edge));
	}

	#endregion

	public void Terminate()
	{
		_active = false;
		// Example: a node needing 2 notifies is notified twice, so _leftNotifies goes 2 to 0 while
		// saved stays 2; Terminate then restores 2.
		if(_savedLeftNotifies < _leftNotifies)
			_savedLeftNotifies = _leftNotifies;
		_leftNotifies = _savedLeftNotifies;
	}

	public void Notify()
	{
		if(_savedLeftNotifies < _leftNotifies)
			_savedLeftNotifies = _leftNotifies;
		_leftNotifies--;
		// Because the test is <= 0, every further Notify after the count reaches zero sets the
		// node active and calls Activate again.
		if(_leftNotifies <= 0)
		{
			_active = true;
			if(GetActionNode() != null)
				GetActionNode().Activate();
		}
	}

	#region Fake active

	/// <summary>
	/// Shadow state used only by FakeNotify and the fake-active accessors.
	/// </summary>
	private int _leftNotifiesCopy;
	private bool _activeCopy;
	private int _savedLeftNotifiesCopy;

	public void FakeNotify()
	{
		if(_savedLeftNotifiesCopy < _leftNotifiesCopy)
			_savedLeftNotifiesCopy = _leftNotifiesCopy;
		_leftNotifiesCopy--;
		if(_leftNotifiesCopy <= 0)
		{
			_activeCopy = true;
			if(GetActionNode() != null)
				GetActionNode().FakeActivate();
		}
	}

	public bool IsFakeActive()
	{
		return _activeCopy;
	}

	public void SetFakeActive(bool value)
	{
		_activeCopy = value;
	}

	public void CopyContext()
	{
		_savedLeftNotifiesCopy = _savedLeftNotifies;
		_leftNotifiesCopy = _leftNotifies;
		_activeCopy = _active;
	}

	#endregion
}
