/*
 * What the game server answers from the player's own state, for the requests whose offline echo
 * (LocalDataTransfer) carries no answer: the player's own chat lines (kept here as the server keeps
 * them, numbered in the order they were sent), the player's own row in every rating area and the
 * player's own statistics (from the battles the profile has recorded). The profile, the DataHandler's
 * first subscriber, puts the data the request's reader looks for into the echo itself, so the reader
 * gets the answer once and never an empty echo.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    public partial class Profile
    {
        private readonly List<Dictionary<string, object>> chatLines = new List<Dictionary<string, object>>();

        private void LocalAnswer(DataKey key, object[] parameters)
        {
            if (!parameters.Get<bool>(0) || parameters.Get<Dictionary<string, object>>(0) != null)
            {
                return;
            }
            Dictionary<string, int> ints = parameters.Get<Dictionary<string, int>>(0) ?? new Dictionary<string, int>();
            Dictionary<string, string> strings = parameters.Get<Dictionary<string, string>>(0);
            Dictionary<string, object> answer;
            switch (key)
            {
                // The selected vehicle is kept in the profile, which carries it to the next start.
                case DataKey.SelectUnit:
                    ints.TryGetValue("unitId", out ProfileInfo.selectedVehicleId);
                    ProfileInfo.SaveToServer(null);
                    return;

                case DataKey.SetChatMessage:
                case DataKey.SetClanChatMessage:
                    {
                        string room;
                        string text;
                        if (strings == null || !strings.TryGetValue("room", out room) || !strings.TryGetValue("message", out text))
                        {
                            return;
                        }
                        chatLines.Add(new Dictionary<string, object>
                        {
                            { "room", room },
                            { "messageId", chatLines.Count + 1 },
                            { "message", text },
                            { "createTime", (int)GameData.CurrentTimeStamp },
                            { "id", ProfileInfo.playerId },
                            { "nickName", PlayerName },
                            { "experience", LevelCalculator.Expa },
                            { "isModerator", IsModerator }
                        });
                        int last;
                        answer = new Dictionary<string, object>
                        {
                            { "messages", new Dictionary<string, object> { { room, RoomLines(room, ints.TryGetValue("lastMessageId", out last) ? last : 0) } } }
                        };
                    }
                    break;

                case DataKey.GetChatMessages:
                case DataKey.GetClanChatMessages:
                    {
                        Dictionary<string, object> rooms = new Dictionary<string, object>();
                        foreach (Dictionary<string, object> line in chatLines)
                        {
                            string room = (string)line["room"];
                            int last;
                            rooms[room] = RoomLines(room, ints.TryGetValue(room, out last) ? last : 0);
                        }
                        answer = new Dictionary<string, object> { { "messages", rooms } };
                    }
                    break;

                case DataKey.GetScore:
                    {
                        Dictionary<string, object> week = new Dictionary<string, object>();
                        string[] areas = { "world", "country", "region", "friends" };
                        string[] names = { "world", ProfileInfo.CountryCode, Region, "friends" };
                        for (int i = 0; i < areas.Length; i++)
                        {
                            Dictionary<string, object> me = new Dictionary<string, object>
                            {
                                { "id", ProfileInfo.playerId },
                                { "nickName", PlayerName },
                                { "score", LevelCalculator.Expa },
                                { "place", 1 },
                                { "experience", LevelCalculator.Expa },
                                { "countryCode", ProfileInfo.CountryCode ?? string.Empty }
                            };
                            week[areas[i]] = new Dictionary<string, object> { { "name", names[i] ?? string.Empty }, { "leaderBoard", new List<object> { me } } };
                        }
                        answer = new Dictionary<string, object> { { "stats", new Dictionary<string, object> { { "week", week } } } };
                    }
                    break;

                case DataKey.PlayerStat:
                    {
                        int playerId;
                        if (!ints.TryGetValue("playerId", out playerId) || playerId != ID)
                        {
                            return;
                        }
                        Dictionary<string, object> battleStats = new Dictionary<string, object>();
                        foreach (string count in battleCounts.Values)
                        {
                            battleStats[count] = PlayerPrefs.GetInt("Profile_" + count, 0);
                        }
                        int shots = PlayerPrefs.GetInt("Profile_TotalShoots", 0);
                        battleStats["OverralAccuracy"] = shots > 0 ? PlayerPrefs.GetInt("Profile_TotalHits", 0) * 100 / shots : 0;
                        Dictionary<string, object> player = new Dictionary<string, object>
                        {
                            { "nickName", PlayerName },
                            { "experience", LevelCalculator.Expa },
                            { "battleStats", battleStats }
                        };
                        answer = new Dictionary<string, object> { { "player", player } };
                    }
                    break;

                default:
                    return;
            }
            parameters[parameters.Length - 1] = answer;
        }

        /// <summary>
        /// The battle's figures the profile adds up, under the names its statistics are answered with.
        /// </summary>
        private static readonly Dictionary<StatisticParameter, string> battleCounts = new Dictionary<StatisticParameter, string>
        {
            { StatisticParameter.Battles, "BattlesCount" },
            { StatisticParameter.Victories, "Victories" },
            { StatisticParameter.Kills, "TotalFrags" },
            { StatisticParameter.Deaths, "TotalDeaths" },
            { StatisticParameter.Shots, "TotalShoots" },
            { StatisticParameter.Hits, "TotalHits" },
            { StatisticParameter.Damage, "TotalGivenDamage" }
        };

        /// <summary>
        /// Adds a finished battle to the profile's counts: one for each item, the damage by its value.
        /// </summary>
        private void RecordBattle(List<IStatisticItem> stat)
        {
            if (stat == null)
            {
                return;
            }
            for (int i = 0; i < stat.Count; i++)
            {
                string count;
                if (battleCounts.TryGetValue(stat[i].Parameter, out count))
                {
                    int value = stat[i].Parameter == StatisticParameter.Damage ? (int)stat[i].Value : 1;
                    PlayerPrefs.SetInt("Profile_" + count, PlayerPrefs.GetInt("Profile_" + count, 0) + value);
                }
            }
        }

        /// <summary>
        /// The room's lines after the given id, as the chat reply lists them.
        /// </summary>
        private Dictionary<string, object> RoomLines(string room, int after)
        {
            List<object> lines = chatLines.FindAll(x => (string)x["room"] == room && (int)x["messageId"] > after).ConvertAll(x => (object)x);
            return new Dictionary<string, object> { { "messages", lines } };
        }
    }
}
