using UnityEngine;

namespace Rendering
{
    /// <summary>
    /// Marks a level's ground surface for the render manager.
    /// </summary>
    public class Ground : MonoBehaviour
    {
    }
}
