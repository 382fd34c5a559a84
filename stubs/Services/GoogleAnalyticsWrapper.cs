// Stand-in for the game's Google Analytics wrapper: logging an item hit sends nothing anywhere.
public static class GoogleAnalyticsWrapper
{
    public static void LogItem(ItemHitBuilder builder)
    {
    }
}
