// Part of the stand-in for the PlayHaven SDK, written from the game's callers: its data types that the plugin's
// delegates in src/Plugins/PlayHaven name, and a manager whose content requests show at once and are dismissed.
// Calls go to the ServiceLog.
namespace PlayHaven
{
    public class Error { }

    public class Purchase { }

    public class Reward { }

    public static class PlayHavenManager
    {
        static bool s_open;

        public static void Open(string token, string secret)
        {
            s_open = true;
            ServiceLog.Add("PlayHaven", "session opened");
        }

        public static void ContentRequest(string placement)
        {
            if (!s_open) return;
            ServiceLog.Add("PlayHaven", "content shown and dismissed for placement " + placement);
        }

        public static void Close()
        {
            s_open = false;
            ServiceLog.Add("PlayHaven", "session closed");
        }
    }
}
