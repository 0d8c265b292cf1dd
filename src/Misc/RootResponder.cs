/*
 * Holds a root object reference; AIDestructionBehaviour points it at its own GameObject.
 */
using UnityEngine;

public class RootResponder : MonoBehaviour {

	public GameObject RootObject;
}
