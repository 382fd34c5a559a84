/*
 * The bots of a battle, as far as the battle code names them. A bot is a tank the master client runs
 * in place of a player who is not there; its player id is negative (-1, -2, ...), so no player's id
 * is ever taken for a bot's, and the shells of a bot are the master's to settle (ShellItem.BotOwns).
 *
 * Once the room is closed and the battle has started (Stage.Battle) with the master's own tank on
 * the map, the battle controller asks the dispatcher to fill the teams: every team with fewer tanks
 * than the largest one gets bots until they are even, so a lone player meets a bot on the other team.
 * A bot drives the tank the master took into the battle, at its spawn point, with its parameters
 * scaled by the battle's bot ratios. It aims with its AimingBehaviour (Aiming, the mobile way, as for
 * every tank that is not the player's) and fires when its gun points at what it aims at
 * (VehicleController). Its values are kept as room properties under the bot's own keys
 * (VehicleController.KeyForBot*): speed, turret speed, rate of fire, health and attack; the health is
 * written again whenever the bot's hit points change. Clients that do not own a bot follow its hit
 * points through the team manager.
 *
 * The game controller has the dispatcher among its subscribers; none of its messages needs an answer
 * from the bots (a bot stops firing once the battle has ended, as every tank does).
 */
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using RENRELOR;

/// <summary>Factors a bot's parameters are multiplied by, against those of the tank it drives.</summary>
[Serializable]
public class BotRatios
{
    public float speed = 1f;
    public float turretSpeed = 1f;
    public float rateOfFire = 1f;
    public float health = 1f;
    public float attack = 1f;
}

public class BotDispatcher : ISubscriber
{
    private const string BotName = "Bot";

    private static readonly BotDispatcher instance = new BotDispatcher();

    private BotDispatcher()
    {
    }

    public static ISubscriber Instance
    {
        get { return instance; }
    }

    public static bool IsBotId(int playerId)
    {
        return playerId < 0;
    }

    /// <summary>
    /// Master only: evens the teams with bots driving the given unit, scaled by the ratios. Returns
    /// the bots made.
    /// </summary>
    public static List<VehicleController> FillTeams(IUnitBattle unit, BotRatios ratios)
    {
        List<VehicleController> made = new List<VehicleController>();
        IBattleController battle = StaticContainer.BattleController;
        if (!PhotonNetwork.isMasterClient || unit == null || battle == null || battle.Units == null)
        {
            return made;
        }

        int[] teams = new int[2];
        int lowestId = 0;
        foreach (KeyValuePair<int, VehicleController> pair in battle.Units)
        {
            if (pair.Value != null && (pair.Value.Team == 0 || pair.Value.Team == 1))
            {
                teams[pair.Value.Team]++;
            }
            lowestId = Math.Min(lowestId, pair.Key);
        }

        int size = Math.Max(teams[0], teams[1]);
        for (int team = 0; team < teams.Length; team++)
        {
            for (int i = teams[team]; i < size; i++)
            {
                lowestId--;
                VehicleController bot = CreateBot(unit, ratios ?? new BotRatios(), team, lowestId);
                if (bot != null)
                {
                    made.Add(bot);
                }
            }
        }
        return made;
    }

    private static VehicleController CreateBot(IUnitBattle unit, BotRatios ratios, int team, int playerId)
    {
        Settings settings = unit.Settings != null ? unit.Settings.Clone() : new Settings();
        Scale(settings, Setting.MovingSpeed, ratios.speed);
        Scale(settings, Setting.TurretSpeed, ratios.turretSpeed);
        Scale(settings, Setting.RPM, ratios.rateOfFire);
        Scale(settings, Setting.HP, ratios.health);
        Scale(settings, Setting.Damage, ratios.attack);

        TankData data = new TankData(
            name: BotName + " " + -playerId,
            level: unit.Level,
            countryCode: string.Empty,
            newbie: false,
            socialType: default(SocialPlatform),
            socialId: string.Empty,
            settings: settings,
            camouflageId: -1,
            decalId: -1,
            teamId: team,
            hideFlag: true,
            playerId: playerId,
            isPlayerVip: false,
            clanName: string.Empty,
            unitTank: unit);

        StaticContainer.GameManager.CreateVehicle(data, unit.ID, false);
        VehicleController bot;
        if (!StaticContainer.BattleController.Units.TryGetValue(playerId, out bot) || bot == null)
        {
            return null;
        }
        bot.HPSystem.AddSubscriber(instance);
        PhotonNetwork.room.SetCustomProperties(new Hashtable
        {
            { bot.KeyForBotSpeed, bot.MovingSpeed },
            { bot.KeyForBotTurretSpeed, bot.Settings[Setting.TurretSpeed, false].Max },
            { bot.KeyForBotRoF, bot.ROF },
            { bot.KeyForBotHealth, bot.HPSystem.Armor },
            { bot.KeyForBotAttack, (int)bot.Settings[Setting.Damage, false].Max }
        });
        return bot;
    }

    private static void Scale(Settings settings, Setting name, float ratio)
    {
        if (settings.Contains(name))
        {
            Clamper value = settings[name];
            value.Set(value.Min * ratio, value.Current * ratio, value.Max * ratio);
        }
    }

    public string Description
    {
        get { return "[BotDispatcher]"; }
        set { }
    }

    public void Reaction(Message message, params object[] parameters)
    {
        switch (message)
        {
            case Message.HPChanged:
                IHPSystem hpSystem = parameters.Get<IHPSystem>(0);
                IBattleController battle = StaticContainer.BattleController;
                if (hpSystem == null || battle == null || battle.Units == null || PhotonNetwork.room == null)
                {
                    break;
                }
                foreach (VehicleController unit in battle.Units.Values)
                {
                    if (unit != null && unit.IsBot && ReferenceEquals(unit.HPSystem, hpSystem))
                    {
                        PhotonNetwork.room.SetCustomProperties(new Hashtable { { unit.KeyForBotHealth, hpSystem.Armor } });
                    }
                }
                break;
        }
    }
}
