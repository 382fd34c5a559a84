/*
 * Small enums of the game that the code names in the global namespace: unit classes, map ids
 * (a battle map's scene name is one of them), marker and indicator kinds, external platforms and
 * social networks, module parameters (named as the Setting they change), and the rest.
 * Only the members the code uses; the data gives MapId and UnitClass by number.
 */
public enum UnitClass
{
    Light,
    Medium,
    Heavy
}

public enum MapId
{
    random_map,
    LoadingScene,
    scn_main,
    scn_desert,
    scn_winter
}

public enum ViewType
{
    Own,
    TankTreePreview
}

public enum UnitMarkerType
{
    Nick,
    Flag,
    HP,
    Level,
    Class,
    UnitName
}

public enum TypeExternalPlatform
{
    Undefined,
    AllPlatforms,
    Android,
    Facebook,
    Vkontakte,
    Odnoklassniki,
    Mail
}

public enum SocialPlatform
{
    Undefined,
    Facebook,
    Vkontakte,
    Odnoklassniki,
    Mail
}

/// <summary>The unit parameter a module upgrade changes, named as its Setting (GetSettingName).</summary>
public enum VehicleParameter
{
    None,
    HP,
    Armor,
    Damage,
    RPM,
    MovingSpeed,
    TurnSpeed,
    TurretSpeed
}

public enum TypeMapIndicator
{
    Common,
    Base,
    MineUnit,
    AnyUnit
}

public enum WindowShowCause
{
    UserInput,
    UnitSelection,
    BattleEnd
}

public enum TypeCounterTime
{
    ActiveTimer,
    CoolDownTimer
}

public enum VisualVehicleEffectType
{
    None
}

public enum VoiceEventKey
{
    ChatCommand_05_Thanks
}

public enum TypeBattle
{
}

public enum SocialInitializationState
{
}

public enum SocialNetworkGroup
{
}

public enum LocalizationType
{
}

public enum VoiceLocale
{
}
