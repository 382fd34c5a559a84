/*
 * Item states. None is -1, and Locked through Default run from 0 to 9.
 */
namespace RENRELOR
{
    public enum Status
    {
        None = -1,
        Locked,
        Unlocked,
        Examined,
        Bought,
        Installed,
        InProgress,
        Failed,
        Canceled,
        Completed,
        Default,
        /// <summary>
        /// Available equals 1 and Upgrade equals 5, so each compares equal to its alias.
        /// </summary>
        Available = Unlocked,
        Upgrade = InProgress
    }
}
