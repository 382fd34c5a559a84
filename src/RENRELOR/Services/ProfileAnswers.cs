/*
 * What the game server answers from the player's own state, for the requests whose offline echo
 * (LocalDataTransfer) carries no answer: the player's own chat lines (kept here as the server keeps
 * them, numbered in the order they were sent) and the player's own row in every rating area. The
 * echo is answered once, through the DataHandler, with the data the request's reader looks for.
 */
using System.Collections.Generic;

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

                default:
                    return;
            }
            StaticContainer.Get(StaticType.DataHandler).Reaction(Message.DataResponse, DataType.Server, key, true, ints, strings, answer);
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
