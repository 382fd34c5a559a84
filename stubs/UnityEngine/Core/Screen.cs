// Stand-in for Unity's Screen, Resolution and SleepTimeout: the screen size as state (1280x720 until
// SetResolution), one available resolution, and the sleep timeout value.
namespace UnityEngine
{
    public struct Resolution
    {
        private int m_Width;
        private int m_Height;

        public int width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        public int height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        internal const int SystemSetting = -2;
    }

    public static class Screen
    {
        private static int s_Width = 1280;
        private static int s_Height = 720;
        private static bool s_FullScreen = true;
        private static int s_SleepTimeout = SleepTimeout.SystemSetting;

        public static int width { get { return s_Width; } }

        public static int height { get { return s_Height; } }

        public static bool fullScreen
        {
            get { return s_FullScreen; }
            set { s_FullScreen = value; }
        }

        public static int sleepTimeout
        {
            get { return s_SleepTimeout; }
            set { s_SleepTimeout = value; }
        }

        public static Resolution[] resolutions
        {
            get { return new[] { new Resolution { width = s_Width, height = s_Height } }; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_Width = width;
            s_Height = height;
            s_FullScreen = fullscreen;
        }

        internal static void Reset()
        {
            s_Width = 1280;
            s_Height = 720;
            s_FullScreen = true;
            s_SleepTimeout = SleepTimeout.SystemSetting;
        }
    }
}
