// Engine stand-in for Unity: WWW over real HTTP.
namespace UnityEngine
{
    public class WWW
    {
        public bool isDone { get; protected set; }
    }
}
