/*
 * Collects all active AIDestructionBehaviour objects once in Awake. Covers returns that same list,
 * so objects added later are missing.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelRootCoversController : MonoBehaviour
{
	
	private List<AIDestructionBehaviour> _covers;
	
	public List<AIDestructionBehaviour> Covers
	{
		get { return _covers; }
	}

	void Awake ()
	{
		_covers = new List<AIDestructionBehaviour>(FindObjectsOfType<AIDestructionBehaviour>());
	}
}
