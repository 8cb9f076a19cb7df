// Stand-in for Google Play Games (GooglePlayGames): activating it leaves UnityEngine.Social's local stand-in user in place.
namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled;
        public static void Activate() { }
    }
}
