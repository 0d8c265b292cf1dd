/*
 * Common ScriptableObject base for viewers, which is why they are built with
 * ScriptableObject.CreateInstance.
 */
using UnityEngine;

namespace Normandy.AITank
{
    public class IViewer : ScriptableObject
    {
    }
}
