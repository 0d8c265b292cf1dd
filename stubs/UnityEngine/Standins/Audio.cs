// Engine stand-in for Unity: audio keeps what the code sets; a sound has length 0 and ends at once.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get { return 0f; } }
    }

    public class AudioSource : Behaviour { }
}
