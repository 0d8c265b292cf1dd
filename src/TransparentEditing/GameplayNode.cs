using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GameplayNode : GameplayElement, ITreeNode
{
	public int _leftNotifies;
	public List<GameplayEdge> _childEdges = new List<GameplayEdge>();
	public bool _active;
	public MonoBehaviour _actionNode;

	int _savedLeftNotifies;
	List<ITreeEdge> _cashedChildren;
	bool _wasTraversed = false;

	//Поля для таблицы продукций.
	int _leftNotifiesCopy;
	int _savedLeftNotifiesCopy;
	bool _activeCopy;

	public IActionNode GetActionNode()
	{
		if (_actionNode == null || !(_actionNode is IActionNode))
			_actionNode = (MonoBehaviour)GetComponent(typeof(IActionNode));
		return _actionNode as IActionNode;
	}

	public List<ITreeEdge> GetChildEdges()
	{
		if (_cashedChildren == null || _cashedChildren.Count != _childEdges.Count)
			_cashedChildren = _childEdges.ConvertAll(e => (ITreeEdge)e);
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

	public void ChangeLeftNotifies(int diff)
	{
		_leftNotifies += diff;
	}

	public void SetActionNode(IActionNode actionNode)
	{
		_actionNode = (MonoBehaviour)actionNode;
	}

	public void AddChild(GameplayEdge edge)
	{
		if (!_childEdges.Contains(edge))
		{
			_childEdges.Add(edge);
			_cashedChildren = null;
		}
	}

	public void RemoveChild(GameplayEdge edge)
	{
		_childEdges.Remove(edge);
		_cashedChildren = null;
	}

	public void Terminate()
	{
		_active = false;
		if (_savedLeftNotifies < _leftNotifies)
			_savedLeftNotifies = _leftNotifies;
		_leftNotifies = _savedLeftNotifies;
	}

	public void Notify()
	{
		if (_savedLeftNotifies < _leftNotifies)
			_savedLeftNotifies = _leftNotifies;
		_leftNotifies--;
		if (_leftNotifies <= 0)
		{
			_active = true;
			if (GetActionNode() != null)
				GetActionNode().Activate();
		}
	}

	public void FakeNotify()
	{
		if (_savedLeftNotifiesCopy < _leftNotifiesCopy)
			_savedLeftNotifiesCopy = _leftNotifiesCopy;
		_leftNotifiesCopy--;
		if (_leftNotifiesCopy <= 0)
		{
			_activeCopy = true;
			if (GetActionNode() != null)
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
}
