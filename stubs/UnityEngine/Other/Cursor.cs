// Stand-in for Unity's Cursor: there is no mouse pointer to draw here; it keeps whether the pointer is shown and logs each change.
namespace UnityEngine
{
    public static class Cursor
    {
        private static bool shown = true;

        public static bool visible
        {
            get { return shown; }
            set
            {
                if (shown != value)
                {
                    shown = value;
                    Debug.Log(value ? "Cursor shown" : "Cursor hidden");
                }
            }
        }
    }
}
