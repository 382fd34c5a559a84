/*
 * Two tutorials. BattleTutorial is zero and so the default.
 */
namespace RENRELOR
{
    public enum Tutorials
{
    BattleTutorial, 
    HangarTutorial
}
}
