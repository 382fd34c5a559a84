// Stand-in for the Google Play Games plugin for Unity (GooglePlayGames.PlayGamesPlatform): activating gives the
// platform object; signing in goes through Unity's Social stand-in, which refuses.
namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform instance;

        private PlayGamesPlatform()
        {
        }

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Activate()
        {
            return instance ?? (instance = new PlayGamesPlatform());
        }
    }
}
