/*
 * Per-object flags for including or excluding it from navmesh generation.
 */
using UnityEngine;

public class NavMeshForcer : MonoBehaviour {
	public bool IAmOnlyForNavMesh;
	public bool ExcludeMeFromNavMesh;
	public bool IncludeMeForNavMeshGeneration;
}
