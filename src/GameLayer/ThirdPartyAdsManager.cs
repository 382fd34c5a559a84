/*
 * Stand-in for the third-party ads manager (kept in src because it takes the game's AdsShowingMode):
 * no ad is shown here, so Show calls its callback at once.
 */
using System;

public static class ThirdPartyAdsManager
{
    public static void Show(AdsShowingMode mode, Action onFinished)
    {
        if (onFinished != null)
        {
            onFinished();
        }
    }
}
