// Stand-in for Rewired's touch controls (Rewired.ComponentControls): TouchController and TouchJoystick keep the
// settings the game gives them; the host's touches reach the actions through ReInput.SetAxis.
using UnityEngine;

namespace Rewired.ComponentControls
{
    public class TouchController : MonoBehaviour
    {
        public InputManager rewiredInputManager;

        private void Awake()
        {
            ReInput.EnsureManager();
        }
    }

    public class TouchJoystick : MonoBehaviour
    {
        public enum AxisDirection
        {
            Both,
            Horizontal
        }

        public AxisDirection axesToUse;
    }
}

namespace Rewired.Data
{
    // Named only in a using directive (ITapJoy.cs); the namespace needs one type to exist.
    internal static class NamespaceMarker
    {
    }
}
