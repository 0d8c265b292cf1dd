/*
 * Component holding a destruction behaviour, an instance object, and an enable-on-awake flag.
 */
using UnityEngine;

public class AIDestructionInstance : MonoBehaviour
{
	public AIDestructionBehaviour destruction;

	public GameObject instance;

	public bool enableInstanceOnAwake = true;
}
