/*
 * Kinds of message box, with None as the zero default. NotEnoughMoneyNotification is its own
 * value, listed last and apart from NotEnoughMoney.
 */
namespace RENRELOR
{
    public enum MessageBoxType
    {
        None,
        ModuleBoost,
        TaskUpdate,
        Notification,
        NotEnoughMoney,
        UnitSell,
        BuySlot,
        Quit,
        UnitMax,
        TankBought,
        Loyalty,
        ServerSelect,
        QuitToHangar,
        Reconnect,
        Disconnect,
        ServerDataError,
        InternalError,
        IncorrectVersion,
        NotEnoughMoneyNotification
    }
}
