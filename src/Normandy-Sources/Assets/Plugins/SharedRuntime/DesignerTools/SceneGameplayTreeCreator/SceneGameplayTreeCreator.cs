using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds an action tree made in the scene: either a GameplayTree of GameObjects (a child with GameplayNode,
/// GameplayEdge, action node and condition components) or the same tree kept in lists (ScreenplayTree).
/// </summary>
public class SceneGameplayTreeCreator : MonoBehaviour
{
	public List<ScreenplayNode> _screenplayNodes = new List<ScreenplayNode>();
	public List<ITreeEdge> _screenplayEdges = new List<ITreeEdge>();
	public ScreenplayTree _screenplayTree;
	public GameplayTree _gameplayTree;

	public IActionTree ActionTree
	{
		get
		{
			if (_gameplayTree == null)
			{
				List<GameplayTree> trees = TreeUtils.GetChildComponents<GameplayTree>(gameObject);
				_gameplayTree = trees.Count > 0 ? trees[0] : null;
			}
			if (_gameplayTree != null)
				return _gameplayTree;
			if (_screenplayTree != null && _screenplayNodes.Count > 0)
			{
				_screenplayTree.creator = this;
				return _screenplayTree;
			}
			return null;
		}
		set
		{
			_gameplayTree = value as GameplayTree;
			if (value is ScreenplayTree)
				_screenplayTree = (ScreenplayTree)value;
		}
	}

	protected virtual void Awake()
	{
		foreach (ScreenplayNode node in _screenplayNodes)
			node.creator = this;
		foreach (ITreeEdge edge in _screenplayEdges)
		{
			ScreenplayEdge screenplayEdge = edge as ScreenplayEdge;
			if (screenplayEdge != null)
				screenplayEdge.creator = this;
		}
	}
}
