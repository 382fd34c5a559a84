/*
 * Kinds of server data block, with None as the zero default.
 */
namespace RENRELOR
{
    public enum ServerDataType
    {
        None,
        Slots,
        SummaryData,
        ProfileData,
        BonusesData,
        RewardsData,
        Notifications
    }
}
