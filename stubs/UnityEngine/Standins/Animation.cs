// Engine stand-in for Unity: legacy animation keeps its clips and states; a clip has length 0 and ends at once.
namespace UnityEngine
{
    public class Animation : Behaviour { }
}

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
}
