// Stand-in for Unity's SystemInfo: fixed, plain device values (a GPU of today: instancing supported).
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string graphicsDeviceName { get { return "Stand-in GPU"; } }
        public static int graphicsMemorySize { get { return 1024; } }
        public static int systemMemorySize { get { return 4096; } }
        public static string processorType { get { return "Stand-in CPU"; } }
        public static int processorCount { get { return 4; } }
        public static int processorFrequency { get { return 2000; } }
        public static bool supportsInstancing { get { return true; } }
    }
}
