/*
 * Holds an EmitCount value; its Start and Update do nothing.
 */
using UnityEngine;

public class EmissionCountOverride : MonoBehaviour {
    public int EmitCount;

    private void Start() {}

    private void Update() {}
}
