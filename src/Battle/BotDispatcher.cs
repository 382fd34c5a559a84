/*
 * The bots of a battle, as far as the battle code names them. A bot is a tank driven by the master
 * client instead of a player; its player id is negative, so no player's id is ever taken for a
 * bot's. The game controller has the dispatcher among its subscribers; none of its messages needs
 * an answer from the bots (a bot stops firing once the battle has ended, as every tank does).
 */
using RENRELOR;

public class BotDispatcher : ISubscriber
{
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

    public string Description
    {
        get { return "[BotDispatcher]"; }
        set { }
    }

    public void Reaction(Message message, params object[] parameters)
    {
    }
}
