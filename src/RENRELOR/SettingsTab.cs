/*
 * Settings screen tabs. Main is zero and so the default.
 */
namespace RENRELOR
{
    public enum SettingsTab
    {
        Main,
        Graphics,
        Controls,
        Markers,
        Sound
    }
}
