/*
 * Store actions and their outcomes. Buy is zero, so an unset value means Buy.
 */
namespace RENRELOR
{
    public enum StoreActionType
    {
        Buy,
        Sell,
        BuyFail,
        SuccessBuy,
        SuccessSell,
        Examine,
        ExamineFail,
        SuccessExamine,
        Unlock,
        SuccessUnlock,
        Install,
        Boost,
        SuccessBoost
    }
}
