// Engine stand-in for Unity: physics bodies keep what the code sets; there is no simulation.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class Rigidbody : Component { }
}
