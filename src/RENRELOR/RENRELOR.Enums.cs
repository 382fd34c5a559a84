/*
 * Declares the shared enumerations of the game's namespace: UI pages, input axes and buttons,
 * battle events and results, chat, consumables, currencies, data request keys, effects and
 * settings parameters. Most of them number their members implicitly from zero, so a member's value
 * is its position in the list. The default of any of these enums is whichever member is 0, which
 * is not necessarily a None member. Several enums jump to explicit values to keep groups apart;
 * DataKey and GameSettingsParameter do this in blocks of a hundred. A few declare aliases that
 * share a value with another member.
 */
namespace RENRELOR
{
    /// <summary>
    /// None sits at position 18, so default(ARPage) is EndBattle (value 0). Inserting a page
    /// anywhere before the end renumbers every page after it.
    /// </summary>
    public enum ARPage
    {
        EndBattle,
        Upgrades,
        Hangar,
        BattleLoader,
        Tree,
        Shop,
        Crew,
        Settings,
        MatchMaker,
        Tasks,
        BattleResult,
        Donation,
        Stat,
        Battle,
        Rating,
        DailyBonus,
        MonthBonus,
        Chat,
        None,
        OurGames,
        Ranks,
        Map,
        Social,
        Mail,
        Recovery
    }

    public enum ActionButtonAction
    {
        None,
        URL
    }

    public enum ActionButtonType
    {
        None,
        Acquire,
        Action,
        Close,
        OK
    }

    public enum AssetBundleType
    {
        None,
        Sounds,
        Effects,
        Scenes,
        Units,
        Materials
    }

    public enum Axis
    {
        /// <summary>
        /// None is -1, so Horizontal takes 0 and Mouse_X, Mouse_Y and Mouse_Scroll follow at 2, 3
        /// and 4. That makes default(Axis) Horizontal rather than None.
        /// </summary>
        None = -1,
        Horizontal,
        Vertical,
        Mouse_X,
        Mouse_Y,
        Mouse_Scroll
    }

    public enum BattleEventType
    {
        None,
        Shot,
        Hit,
        Capture,
        Defence,
        Distance,
        SetUnit,
        Kill,
        Death,
        UseConsumable,
        Crit,
        Detection
    }

    public enum BattleLessons
    {
        Greetings,
        Move,
        Turret,
        Throttle,
        UpDown,
        PickUpBonus,
        Fire,
        UseDefense,
        KillEnemies,
        CheckPoints
    }

    public enum BattleResult
    {
        None,
        Draw,
        Victory,
        Defeat
    }

    public enum BattleResultTab
    {
        Team,
        Personal,
        Stat
    }

    public enum ButtleLayoutMode
    {
        Normal,
        Spectator,
        PlayersTable,
        Hidden
    }

    public enum ButtonKey
    {
        /// <summary>
        /// None is -1, so Fire1 is 0 and each later key counts up by one. The UI region only groups
        /// the source and does not change the numbering.
        /// </summary>
        None = -1,
        Fire1,
        Fire2,
        Jump,
        Sit,
        Use,
        SwitchCamera,

        #region UI
        Tab,
        Cancel,
        #endregion

        Grenade,
        Chat,
        Settings,
        Zoom,
        Cursor,
        SkipTutor,
        Esc,
        Enter,
        Space,
        Left,
        Right,
        Up,
        Down,
        Slot_1,
        Slot_2,
        Slot_3,
        Slot_4,
        Slot_5,
        MiniMap,
        Support,
        UIFocus,
        SocialLogin,
        OKLogin,
        VKLogin,
        MMLogin,
        Spectator,
        CameraAlign,
        CruiseControl,
        BattleChat,
        Next
    }

    public enum ButtonMode
    {
        Down,
        Press,
        Up,
        /// <summary>
        /// This is an alias of Down with value 0, so parsing either name gives the same value.
        /// Calling ToString on 0 is not guaranteed to return Down.
        /// </summary>
        isDown = Down
    }

    public enum ButtonType
    {
        None,
        Map
    }

    public enum CameraState
    {
        None,
        Default,
        Zoom
    }

    public enum ChatMessage
    {
        None,
        TextMessage,
        Connected,
        Disconnected,
        Destroy,
        UnitBattleGot,
        MiniMap,
        Stun,
        Burn,
        TurretBlock,
        ReloadBlock,
        OneShotKill,
        Drown
    }

    public enum ChatTab
    {
        /// <summary>
        /// The first five names share their values, 0 to 4, with Tanks.Models.ChatRoom. Private at
        /// 5 has no counterpart there.
        /// </summary>
        Unspecified,
        Country,
        Region,
        City,
        Clan,
        Private
    }

    public enum ChatUserType
    {
        Me,
        Simple,
        Moderator,
        Clan,
        /// <summary>
        /// My and Other are aliases that share the values of Me (0) and Simple (1), so a comparison
        /// cannot tell them apart.
        /// </summary>
        My = Me,
        Other = Simple
    }

    public enum ConditionTarget
    {
        None,
        Enemy,
        Self
    }

    public enum ConsumableSlotType
    {
        None,
        Ammunition,
        Consumables,
        Provisions,
        /// <summary>
        /// The explicit 5 leaves value 4 without a name. Decals and Camouflages continue at 6 and
        /// 7.
        /// </summary>
        Equipment = 5,
        Decals,
        Camouflages,
    }

    public enum ConsumableType
    {
        None,
        /// <summary>
        /// VehicleChanger is 4 and ShellChanger is 5. AntimissileArmor restarts at 8, so
        /// AntimissileChassis is 9.
        /// </summary>
        VehicleChanger = 4,
        ShellChanger,
        AntimissileArmor = 8,
        AntimissileChassis
    }

    public enum ControlsType
    {
        MouseAndKeyboard,
        Mobile,
        Gamepad,
        Desktop
    }

    public enum CurrencyType
    {
        Silver,
        Gold,
        Exp,
        Rating
    }

    //Работа с данными или серверная или фоновая
    public enum DataKey
    {
        None,
        //server 
        ResearchUnit,
        BuyUnit,
        SellUnit,
        SelectUnit,
        BuyConsumable,
        SellConsumable,
        CrewTrain,
        CrewBoost,
        BuyCamouflage,
        BuyDecal,
        InstallCamouflage,
        InstallDecal,
        InstallConsumable,
        UpgradeModule,
        BoostModule,
        /// <summary>
        /// Values 16 to 20 carry no name. The explicit numbers from here to SetClanChatMessage pin
        /// each value at 21 to 34. BuyVip then continues implicitly at 35, through
        /// RecoverPassForEmail at 41.
        /// </summary>
        Login = 21,
        SaveToServer = 22,
        UnlockVehicle = 23,
        BuyHangarSlot = 24,
        TaskUpdate = 25,
        ChangeNickName = 26,
        PickParty = 27,
        GetScore = 28,
        SkipNickName = 29,
        GetDaily = 30,
        GetChatMessages = 31,
        GetClanChatMessages = 32,
        SetChatMessage = 33,
        SetClanChatMessage = 34,
        BuyVip,
        BuyProductForCashAndroid,
        BuyProductForCashApple,
        BuyProductForCashWinStor,
        GetLevelUpAward,
        Register,
        RecoverPassForEmail,
        //internal
        Crew = 100,
        /// <summary>
        /// This follows Crew = 100, so the internal keys run from 100 to 107, ending at
        /// RateGameCancel.
        /// </summary>
        Consumables,
        Consumable,
        UnitConsumables,
        PlayerStat,
        NotificationCallback,
        RateGameConfirm,
        RateGameCancel,

        //photon
        PhotonSettings = 201,

        //battle
        BattleEvents = 301,

        //social
        AddFriend = 401,
        RemoveFriend = 402,
        AutoRefill = 403,
        GetBankItems = 404
    }

    public enum DataType
    {
        Server,
        UI,
        Internal
    }

    public enum Difficulty
    {
        Easy,
        Medium,
        Hard
    }

    public enum DonationType
    {
        Actions,
        Units,
        Silver,
        Gold,
        Premium,
        VipSale
    }

    public enum EffectTarget
    {
        None,
        Shot,
        Hit,
        Explosion,
        Engine,
        Movement,
        Impact,
        HitPoints,
        Collision,
        Reloading,
        Burning,
        EngineSmoke,
        Permanent
    }

    public enum EndBattleCause
    {
        /// <summary>
        /// Timeouted is 0 and is therefore the default cause.
        /// </summary>
        Timeouted,
        Manually,
        Inactivity,
        ApplicationPaused,
        AlreadyInBattle,
        FinishedTutorial,
        TeamDefeated,
        AllTanksDestroyed,
        BaseWasCaptured
    }

    public enum EnterStepAction
    {
        /// <summary>
        /// None is -1, so LoadWindow is 0 and is the default value.
        /// </summary>
        None = -1,
        LoadWindow,
        LoadPage,
        LoadScene
    }

    [System.Flags]
    public enum FXLocation
    {
        Common,
        Desert,
        Winter,
        Grass,
        City,
        Default,
        None
    }

    [System.Flags]
    public enum FXQuality
    {
        Common,
        Low,
        Medium,
        High
    }

    /// <summary>
    /// The ungrouped options take values 0 to 7, ending at FullScreen. Each region after them
    /// starts its own block at 101, 201, 301 and 401.
    /// </summary>
    public enum GameSettingsParameter
    {
        None,
        ClippingPlanes,
        Effects,
        Shadows,
        Textures,
        MasterVolume,
        Login,
        FullScreen,
        #region Control
        JoystickSens = 101,
        LeftHanded,
        SecondShootButton,
        DoubleTapShot,
        BackingReverse,
        CameraLock,
        CameraVerticalControl,
        AlternativeCamera,
        #endregion
        #region Acсount
        MailAccount = 201,
        FBAccount,
        OKAccount,
        VKAccount,
        Language,
        Server,
        Notifications,
        PlayerID,
        #endregion
        #region Markers
        Markers = 301,
        MarkerPlayerNmae,
        MarkerFlag,
        MarkerHP,
        MarkerUnitLevel,
        MarkerUnitClass,
        MarkerUnitModel,
        #endregion
        #region Sound
        MusicVolume = 401,
        EffectsVolume,
        SpeechVolume,
        /// <summary>
        /// All follows SpeechVolume, so its value is 404, inside the sound block.
        /// </summary>
        All
        #endregion
    }

    public enum HitType
    {
        None,
        BulletSmall,
        BulletMedium,
        BulletHeavy,
        Explosion,
        Melee
    }
}
