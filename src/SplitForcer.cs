/*
 * Component that holds a single ForceSaveType value for its object.
 */
using UnityEngine;

public class SplitForcer : MonoBehaviour
{
    public ForceSaveType SaveType;

}
