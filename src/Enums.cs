/*
 * Declares the shared enumerations and interfaces that the game's screens, battle, networking and
 * social code use to talk to each other, and holds no logic of its own. Enums name UI items,
 * events, input keys, view and animation events, settings and connection or matchmaking modes.
 * Interfaces set contracts for localization, social login, stat sources, tweenable UI elements,
 * layout aligners and Photon prefab pooling and serialization. Several enums pin explicit values
 * or are marked as flags, so their integer values matter as much as their names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public enum PSYViewType
{
    Root,
    Window,
    Item
}

public enum PSYUpdateType
{
    Micro500,
    Micro200,
    Sec1,
    Sec5,
    Micro100,
    Micro50,
    Sec10,
}

#region PSYGUI
/// <summary>
/// Members take implicit values counting up from 0, and Unity serializes enum fields by integer
/// value, so inserting a member anywhere but the end shifts every later item in saved scenes and
/// prefabs.
/// </summary>
public enum PSYItem
{
    None,
    Upgrade,
    Bottom,
    Equipment,
    EquipGroup,
    Button,
    Parameter,
    Rating,
    Lobby,
    Map,
    CheckBox,
    RadioButton,
    Donation,
    Tab,
    ParameterShop,
   	Toggle,
	TreeCompareSlot,
	TitleSeparator,
	EquipmentBattle,
	TankTree,
	BattlePlayer,
	BattleBaseIndicator,
	SettingsLine,
	Slider,
	Picker,
	Matchmaker,
	Task,
	Award,
	ConsumableBattle,
	BattleResult,
	StatPanel,
	StatTopItem,
	StatLine,
	BattleTankIndicator,
	AmmoInfoLine,
	BattleMapIndicatorAnyUnit,
	BattleMapIndicatorMineUnit,
	PickParty,
	BattleIndicatorCommand,
	DailyBonus,
	MonthBonus,
	ParameterDayBonus,
	PickerCycled,
	BattleChatMessage,
	BattleDebuf,
	Input,
	PickServer,
	BattleMapIndicatorWarning,
	BattleBaseIndicatorForMiniMap,
	ConsumableBattleCompact,
	PlayerResult,
	TabRating,
	Scroll,
	Chat,
	BattleChatButtons,
	Smile,
	SmileKit,
	OurGames,
	Rank,
	BattleCommonIndicatorForMiniMap,
	TorneioAward,
}
#endregion

#region Input
public enum PSYKeys
{
    Esc,
    Center,
    Up,
    Down,
    Left,
    Right
}
#endregion
#region Event
/// <summary>
/// None is -1, so the implicit numbering makes WindowClosed 0 and counts up by one per line.
/// </summary>
public enum PSYEvent
{
    None = -1,
    WindowClosed,
    WindowOpened,
    ResolutionChanged,
    BottomItemClicked,
    CamouflageSelected,
    CrewTrainButton,
    DataResponse, 
    DataRequest,
    DecalSelected,
    AnyKeyReady,
    VersionMatches,
    MapSelected,
    ModuleTypeSelected,
    Page,
    ShopTab,
    UnitHangarSelected,
    SoundRequestUI,
    BuyConsumable,
    EquipmentSlotSelected,
    ShopSlotClicked,
    LayoutRequest,
    BalanceChanged,
    ConsumableBought,
    ConsumablesUpdated,
    BackNavigation,
    ShopSlotForced,
    BottomItemForced,
    DataInited,
    BattleInit,
    TreeUnitSelected,
    UnitBattleStarted,
    UnitBattleDestroyed,
    LevelLoaded,
    SettingsChanged,
    CrewUpdated,
    ConsumableUse,
    BuyUnit,
    UnitBought,
    Hit,
    UnitBattleGot,
    ToHangar,
    SettingsUpdate,
    UnitBattleSelected,
    PlayerConnected,
    PlayerDisconnected,
    PlayerLoaded,
    BuyModule,
    ModuleBought,
    QuitToHangar,
    SlotBought,
    MatchMakerUpdate,
    Input,
    LoadMapRequest,
    TaskUpdateButton,
    TaskUpdate,
    TaskInfo,
    Cheat,
    MessageBox,
    MessageBoxResult,
    Button,
    CameraStateSwitched,
    Preview,
    AddIndicator,
    ScoreUpdate,
    BuyStickerKit,
    CeaseUI,
    LockUI,
    EnableCursor,
    UnitBattleCreated,
    BuySlot,
    TutorialTask,
    RemoveUnitIndicator,
    ChatMessage,
    SideSelected,
    DeBuff,
    TutorialComplete,
    TutorialStepComplete,
    NickChanged,
    CamouflageType,
    MiniMapClick,
    LayoutComplete,
    AnyKeyPressed,
    WindowAppeared,
	AddBaseIndicatorMiniMap,
    WndActivatedAlpha,
    TankTreePreview,
	ServerPicked,
	NotificationUpdate,
	BattleUIInited,
	ConsumableDeath,
	WindowInited,
	BattleCentralNotification,
	LanguageChanged,
    UnitAimed,
    /// <summary>
    /// Pinned to 95 so this member and the ones after it keep fixed values whatever is added above;
    /// UnitAimed comes out as 93, so 94 has no name.
    /// </summary>
    IncomingChatMessage = 95,
    OutgoingChatMessage,
    PlatformScreenshotPost,
    PlatformShowMyAchievments,
    PlatformShowMyLeaderboard,
    BankBuyProductId,
    PlatformLogin,
    LoadMapResponse,
    ProfileInited,
    PlayerRequest,
    NotificationResult,
    OnSpectate,
    SetAimer,
    PlatformRegister,
    PlatformUserLoginned,
    SentConfirmationRequestByEmail,
    RegistrationByEmailRejected,
    RequestPassRecoveryFromEmail,
    PlatformUserLogout,
    CruiseControleStateChanged,
    PrepareToEndBattle,
    BankInited,
    PreLoading,
    FullScreenSale,
    CursorEnabled,
    PlatformRemind = PlatformLogin
}
#endregion

#region PSYAnimationEvent
public enum PSYAnimationEvent
{
    Open,
    Close,
    Select,
    Deselect,
    Enable,
    Disable,
    Click,
    Hold,
    MouseDown,
    MouseUp,
    Kill,
    MouseIn,
    MouseOut,
    Custom1,
    Custom2,
    Custom3,
    Custom4,
    Cease,
    Actuate,
	Custom5,
    Custom7,
    Custom13,
    Custom14,
    GlobalDelayStop,
    GlobalDelayResume,
    Loaded,
    Invite,
    SettingsCtrlOn,
    SettingsCtrlOff
}
#endregion
#region PSYViewEvent
/// <summary>
/// Shares names with PSYAnimationEvent but not values: Click is 6 there and 11 here, so convert
/// between the two by name, never by casting the integer.
/// </summary>
public enum PSYViewEvent
{
    Open,
    Close,
    Select,
    Deselect,
    Enable,
    Disable,
    MouseIn,
    MouseOut,
    MouseHover,
    MouseDown,
    MouseUp,
    Click,
    Hold,
    Kill,
    Show,
    Hide
}
#endregion

#region PSYSuperposition
public enum PSYSuperposition
{
    Stack,
    Merge,
    Break
}
#endregion

public interface PSYLocalizer
{
    bool CanLocalize(string text);
    string Localize(string text);
    string Localize(string text, object value);
}

# region CheatType
public enum CheatType {None, Speedup, ObscuredValueChange};
#endregion

#region Game
/// <summary>
/// Flag values are bits, mostly spaced four bits apart (1, 16, 256, 4096 and so on) with 2, 4 and 8
/// in between, so several games can be combined into one ulong and tested with a bitwise AND;
/// Undefined is 0 and matches no bit.
/// </summary>
[Flags]
public enum Game : ulong
{
    Undefined = 0L,
    IronTanks = 1L,
    FutureTanks = 16L,
    ToonWars = 256L,
    SpaceJet = 4096L,
    ApocalypticCars = 65536L,
    BattleOfWarplanes = 1048576L,
    BattleOfHelicopters = 16777216L,
    Armada = 2L,
    WWR = 4L,
    Armada2 = 8L,
    CNBuild = 268435456L,
    /// <summary>
    /// 268435457 is CNBuild (268435456) plus IronTanks (1), so this value tests true for both of
    /// those flags.
    /// </summary>
    IronTanksCN = 268435457L
}
#endregion
/// <summary>
/// Plain byte constants rather than an enum: Mode, Secret1 and Secret2 are the keys 0, 1 and 2,
/// usable wherever a byte is expected without a cast.
/// </summary>
public static class EncryptionDataParameters
{
    public const byte Mode = 0;
    public const byte Secret1 = 1;

    public const byte Secret2 = 2;
}

public enum EncryptionMode
{
    PayloadEncryption = 0,
    DatagramEncryption = 10
}

/// <summary>
/// Extends XD.ISender and XD.ISubscriber, so every implementer must provide those members as well
/// as the login, payment, posting and group members declared here.
/// </summary>
public interface ISocialService : RENRELOR.ISender, RENRELOR.ISubscriber
{
    event System.Action<ISocialService, SocialInitializationState> InitializationFinished;

    event System.Action<ISocialService> LoginSucceed;

    event System.Action<string> GroupJoined;

    event System.Action LoginFail;

    event System.Action LogoutSucceed;

    event System.Action GroupJoinErrorOccured;

    bool IsLoggedIn { get; }

    bool IsInitialized { get; }

    SocialNetworkInfo SocialNetworkInfo { get; }

    Tanks.Models.Player Player { get; }

    IEnumerable<SocialNetworkGroup> AllSocialGroups { get; }

    void Login();

    void Logout();

    string Uid();

    string AvatarUrl();

    void InviteFriend();

    void ShowPayment(string item_id);

    Dictionary<string, string> GetAuthParams();

    SocialPrice GetPriceById(string item_id);

    string GetPriceStringById(string item_id);

    void PostNewLevelToWall();

    void Post(string text, Texture2D img);

    void PostAchievement(AchievementsIds.Id webAchievement, string text);

    List<string> GetFriendsAppUsersIds();

    void UpdateSocialActivity();

    void JoinGroup(string id);
}

public interface IStatGainer
{
    float Damage { get; }

    float RocketDamage { get; }

    float Armor { get; }

    float Speed { get; }

    float ROF { get; }

    float IRCMROF { get; }
}

public interface IFlag
{
    void ApplyAvatarOption(EventId id, EventInfo info);
}

public interface IVipOffer
{
    int Id { get; }

    ProfileInfo.Price Price { get; }

    /// <summary>
    /// seconds
    /// </summary>
    int DurationInSeconds { get; }

    /// <summary>
    /// days
    /// </summary>
    int DurationInDays { get; }
}

public interface IPSYEventHandler
{
    void PSYEventHandler(PSYEvent e, PSYParams param);
}

public interface IAligner
{
    void Align();
    void AddItem(Renderer r, float paddingBefore, float paddingAfter, int position);
    List<GameObject> GetItemsList();
    bool IsVertical();
    void Clear();
}

public interface IAlignerItem
{
    GameObject GetGameObject();
}

public interface ISkidmarksPoint
{
    WheelCollider WheelCollider { get; }

    void SetGround(bool value);

    void Draw();

    void Chop();
}
public interface IQueueablePage
{
    void BeforeActivation();
    void Activated();
}

public interface IPSYTweenable
{
    UnityEngine.UI.Image Image { get; }
    UnityEngine.UI.Text Text { get; }
    UnityEngine.UI.Graphic Graphic { get; }
    RectTransform Rect { get; }
    CanvasGroup Group { get; }
    bool IsText { get; }
    bool IsGraphic { get; }
    string Name { get; }
}
public enum AvatarOption
{
    showEverything = 0,
    showOnlyFlags = 1,
    showNothing = 2,
    showOnlyAvatars = 3
}
/// <summary>
/// Values rise from 0 to 4 with quality, so levels can be compared numerically; for example
/// (int)level &gt;= 3 holds only for highQuality and ultraQuality.
/// </summary>
public enum GraphicsLevel
{
    lowQuality = 0,
    mediumQuality = 1,
    normalQuality = 2,
    highQuality = 3,
    ultraQuality = 4
}
public enum ControlOption
{
    joystick,
    gyroscope
}
public enum ConnectionState
{
	Disconnected,
	Connecting,
	Connected,
	Disconnecting,
	InitializingApplication
}
/// <summary>
/// Everywhere is 1|2|4 = 7. Test a single place with (mode &amp; AdsShowingMode.AfterBattle) != 0;
/// Nowhere is 0, so HasFlag(Nowhere) is true for every value.
/// </summary>
[Flags]
public enum AdsShowingMode
{
    Nowhere = 0,
    BeforeBattle = 1,
    AfterBattle = 2,
    OnQuit = 4,
    Everywhere = BeforeBattle|AfterBattle|OnQuit,
}
public enum EngineState
{
	Idle,
	ForwardAcceleration,
	BackwardAcceleration,
	Movement,
	ReverseMovement,
	ForwardBrake,
	BackwardBrake}
;
public enum CharacterState
{
	Idle,
	Walking,
	Trotting,
	Running,
	Jumping
}
internal enum JoinType
{
	CreateRoom,
	JoinRoom,
	JoinRandomRoom,
	JoinOrCreateRoom
}

/// <summary>
/// Photon Unity Networking routes the instantiation and destruction of networked prefabs through an
/// implementation of this, in place of its default loading by prefab id.
/// </summary>
public interface IPunPrefabPool
{
    GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);

    void Destroy(GameObject gameObject);
}

public enum GAScreens
{
    Battle
}

public static class GPGSIds
{
    public const string achievement_complete_training = "ACHIEVEMENT_ID_PLACEHOLDER";
    public const string leaderboard_experience_earned = "LEADERBOARD_ID_PLACEHOLDER";
}
public enum AuthModeOption
{
    Auth = 0,
    AuthOnce = 1,
    AuthOnceWss = 2,
}
public enum OwnershipOption
{
    Fixed,
    Takeover,
    Request
}
public enum OnSerializeTransform
{
	OnlyPosition,
	OnlyRotation,
	OnlyScale,
	PositionAndRotation,
	All
}
public enum OnSerializeRigidBody
{
	OnlyVelocity,
	OnlyAngularVelocity,
	All
}
public enum MatchmakingMode : byte
{
    FillRoom, 
    SerialMatching,
    RandomMatching
}
/// <summary>
/// Byte-sized with explicit values 0, 2 and 3; the value 1 has no name here.
/// </summary>
public enum LobbyType : byte
{
    Default = 0,
    SqlLobby = 2,
    AsyncRandomLobby = 3
}
public enum JoinMode : byte
{
    Default,
    CreateIfNotExists,
    JoinOrRejoin,
    RejoinOnly
}
/// <summary>
/// Statistics is 2 and Contribution is pinned to 4, so 3 has no name and Support follows as 5.
/// </summary>
internal enum ClanPage
{
    Info,
    Search,
    Statistics,
    Contribution = 4,
    Support
}
/// <summary>
/// None is the bit 1, not zero, so a default value of 0 matches no named member, and None|Self
/// combines to 3.
/// </summary>
[Flags]
public enum ClanVisualState
{
    None = 1,
    Self = 2,
}

public enum CallbackType
{
	UNKNOWN = 0,
	DISPOSABLE = 1,
	PERMANENT = 2
}
/// <summary>
/// Photon calls OnPhotonSerializeView on observed components; the stream is written on the client
/// that owns the view and read on the others, so values must be read back in the same order they
/// were written.
/// </summary>
public interface IPunObservable
{
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}
