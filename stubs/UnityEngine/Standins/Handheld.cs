// Part of the stand-in for Unity's handheld (phone) API, written from the game's callers: a full-screen movie has
// length 0, so it ends as soon as it starts and the call returns at once.
namespace UnityEngine
{
    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            Debug.Log("Handheld: movie " + path + " played (length 0)");
            return true;
        }
    }
}
