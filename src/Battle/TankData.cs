/*
 * What a battle knows of a player's tank: who drives it (player id, nick, level, country, social
 * account, clan, VIP and newbie flags), which team it fights for, the unit chosen in the hangar and a
 * copy of that unit's parameters. MasterController.Choose builds it when the player picks a tank and
 * hands it to GameManager.CreateVehicle; the vehicle, the battle controller and the indicators read
 * it from then on. The player id is the key of the battle's units and statistics.
 */
using RENRELOR;

public class TankData : IUnitData
{
    public int playerId;
    public string playerName;
    public string country;
    public int teamId;
    public int level;
    public bool newbie;
    public SocialPlatform socialType;
    public string socialId;
    public Settings settings;
    public int camouflageId;
    public int decalId;
    public bool hideFlag;
    public bool isPlayerVip;
    public string clanName;

    private readonly IUnitBattle unitBattle;

    public TankData(
        string name,
        int level,
        string countryCode,
        bool newbie,
        SocialPlatform socialType,
        string socialId,
        Settings settings,
        int camouflageId,
        int decalId,
        int teamId,
        bool hideFlag,
        int playerId,
        bool isPlayerVip,
        string clanName,
        IUnitBattle unitTank)
    {
        this.playerName = name ?? string.Empty;
        this.level = level;
        this.country = countryCode ?? string.Empty;
        this.newbie = newbie;
        this.socialType = socialType;
        this.socialId = socialId ?? string.Empty;
        this.settings = settings ?? new Settings();
        this.camouflageId = camouflageId;
        this.decalId = decalId;
        this.teamId = teamId;
        this.hideFlag = hideFlag;
        this.playerId = playerId;
        this.isPlayerVip = isPlayerVip;
        this.clanName = clanName ?? string.Empty;
        this.unitBattle = unitTank;
    }

    public int ID
    {
        get { return playerId; }
    }

    public string Nick
    {
        get { return playerName; }
    }

    public int Team
    {
        get { return teamId; }
    }

    public int PlayerLevel
    {
        get { return level; }
    }

    public IUnitBattle UnitBattle
    {
        get { return unitBattle; }
    }
}
