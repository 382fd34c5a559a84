/*
 * The game's external input layer (touch sticks and gamepad) as InputController and CameraBehavior
 * read it: an axis or a button by name. On this device every stick and key arrives through the
 * engine's input, so the names are read from there. The other TelroNo namespaces are named by
 * CameraBehavior's using directives only.
 */
namespace TelroNo
{
    public static class Input
    {
        public static float GetAxis(string name)
        {
            return UnityEngine.Input.GetAxis(name);
        }

        public static bool GetButtonDown(string name)
        {
            return UnityEngine.Input.GetButtonDown(name);
        }
    }
}

namespace TelroNo.Damaging
{
}

namespace TelroNo.Spawning
{
}

namespace TelroNo.Tools
{
}

namespace TelroNo.Tweening
{
}

namespace TelroNo.UI
{
}
