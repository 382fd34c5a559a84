// Stand-in for Code Stage's Anti-Cheat Toolkit detectors (CodeStage.AntiCheat.Detectors): a detector keeps
// the flags the game sets and reports nothing.
namespace CodeStage.AntiCheat.Detectors
{
    public static class SpeedHackDetector
    {
        public static bool isRunning { get; set; }
    }
}
