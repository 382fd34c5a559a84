/*
 * The ids of the events carried by Dispatcher, the game's older event bus (the newer one is the
 * Message bus of ISender/ISubscriber).
 */
public enum EventId
{
    None,
    ServerDataReceived,
    AfterWebPlatformDefined,
    MapSelectionAppeared,
    WentToBattle,
    TankJoinedBattle,
    PlayerDisconnected,
    TankHealthChanged,
    TankTakesDamage,
    TankKilled,
    TeamScoreChanged,
    TargetAimed,
    ChangeZoomState,
    ZoomStateChanged,
    StartBuff,
    StopBuff,
    UseBuffBlocker
}
