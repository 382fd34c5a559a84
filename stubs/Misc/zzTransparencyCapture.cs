// Stand-in for zzTransparencyCapture (a community screenshot script): there is no screen to capture, so nothing
// is written.
public static class zzTransparencyCapture
{
    public static void captureScreenshot(string fileName, int superSize)
    {
    }
}
