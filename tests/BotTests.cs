using System.Collections.Generic;
using System.Text.RegularExpressions;
using RENRELOR;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    // The bots the master client puts in a battle its room did not fill.
    public class BotTests
    {
        // The way into a battle and the screen's windows are the battle flow tests' (a returning player, a bot ahead).
        private const string ToBattle = BattleFlowTests.ToBattle;

        private static string ReturningPlayer() => BattleFlowTests.ReturningPlayer();

        private static string Window(string screen, string name) => BattleFlowTests.Window(screen, name);

        // Alone in the room, the player meets a bot on the other team: the chat tells it joined, the roster lists both
        // tanks, and the bot, aiming by itself, hits the player's tank with its scaled attack (110 x 0.15 = 16) every
        // 15 s (its rate of fire halved).
        [Fact]
        public void ALonePlayerMeetsABotOnTheOtherTeamThatShootsAtIt()
        {
            string[] screens = HostRun.Run(ToBattle + "screen\nnext\nwait 15\nscreen", ReturningPlayer()).Split("unknown command: next");

            Assert.Contains("TextLeft: Bot 1\n  TextRight: joined the battle", Window(screens[0], "BattleChatMessage"));
            Assert.Equal(2, Regex.Matches(Window(screens[0], "BattleIndicatorCommands"), @"\[BattleIndicatorCommand\]").Count);
            Assert.Contains("Value: 584/600", Window(screens[0], "BattleEquipment"));
            Assert.Contains("Value: 568/600", Window(screens[1], "BattleEquipment"));
        }

        // The master evens the teams with bots: next to a player of team 0 it puts one bot, id -1, on team 1 at that
        // team's spawn point, driving the given tank with its parameters scaled by the ratios, and keeps the bot's values
        // in the room under the bot's keys; the health is written again when the bot is hit. Even teams get no bot.
        [Fact]
        public void TheMasterEvensTheTeamsWithBotsWhoseValuesAreRoomProperties()
        {
            EngineLoop.Reset();
            PhotonNetwork.offlineMode = true;
            try
            {
                PhotonNetwork.CreateRoom("Bots", new RoomOptions(), null);
                EngineLoop.Frame(0.1f);
                var battle = new GameObject("Battle").AddComponent<BattleController>();
                new GameObject("Teams").AddComponent<TeamManager>();
                new GameObject("GameManager").AddComponent<GameManager>();
                var spawn = new GameObject("SpawnPoint_1");
                spawn.transform.position = new Vector3(0f, 0f, 100f);
                VehicleController player = BattleControlTests.Tank(7, 0, Vector3.zero, 0f);
                battle.AddData(7, player, player.Data, null);
                var t34 = Resources.Load<VehicleHangar>("Entities/HangarVehicles/Tanks/T34");
                var ratios = new BotRatios { rateOfFire = 0.5f, health = 0.5f, attack = 0.15f };

                List<VehicleController> bots = BotDispatcher.FillTeams(t34, ratios);

                VehicleController bot = Assert.Single(bots);
                Assert.Equal(-1, bot.OwnerID);
                Assert.True(bot.IsBot);
                Assert.False(bot.IsMine);
                Assert.Equal(1, bot.Team);
                Assert.Same(bot, battle.Units[-1]);
                Assert.Equal(new Vector3(0f, 0f, 100f), bot.transform.position);
                ExitGames.Client.Photon.Hashtable room = PhotonNetwork.room.CustomProperties;
                Assert.Equal(54f, room["sp-1"]);
                Assert.Equal(30f, room["tsp-1"]);
                Assert.Equal(4f, room["rf-1"]);
                Assert.Equal(300, room["hl-1"]);
                Assert.Equal(16, room["at-1"]);

                // The bot's hit point system tells its subscribers of a hit (no effects service runs here to show one).
                bot.HPSystem.Settings[Setting.HP].Current = 190;
                BotDispatcher.Instance.Reaction(Message.HPChanged, bot.HPSystem, 110, 7, bot.HPSystem.Settings[Setting.HP], false, 0.25f);
                Assert.Equal(190, room["hl-1"]);

                Assert.Empty(BotDispatcher.FillTeams(t34, ratios));
                Assert.False(BotDispatcher.IsBotId(0));
                Assert.False(BotDispatcher.IsBotId(7));
            }
            finally
            {
                if (PhotonNetwork.room != null)
                {
                    PhotonNetwork.LeaveRoom();
                    EngineLoop.Frame(0.1f);
                }
                PhotonNetwork.offlineMode = false;
                EngineLoop.Reset();
            }
        }
    }
}
