/*
 * Service names UnityAds and GooglePlayGames, and Field lists configuration key names such as
 * GameID and the event keys.
 */
namespace ServiceSettingsKeys
{
    public enum Service
    {
        UnityAds,
        GooglePlayGames
    }

    public enum Field
    {
        GameID,
        RewardedZoneKey,
        GettingGoldEventKey,
        GettingSilverEventKey,
        SpendingGoldEventKey,
        SpendingSilverEventKey
    }
}
