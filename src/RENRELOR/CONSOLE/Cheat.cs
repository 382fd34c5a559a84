/*
 * The cheats the in-game console knows; the console offers their names as hints and sends the one
 * typed to its subscribers (Message.Cheat).
 */
namespace RENRELOR.CONSOLE
{
    public enum Cheat
    {
        None,
        Debug,
        DebugTeams,
        Layout,
        Window,
        CameraMode,
        CameraSmooth,
        DIstances,
        PostProcess,
        SetServer,
        CheckTasks
    }
}
