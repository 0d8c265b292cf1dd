// Engine stand-in for Unity: the renderer's objects keep what the code sets; nothing is drawn.
namespace UnityEngine
{
    public class ParticleSystem : Component { }
}
