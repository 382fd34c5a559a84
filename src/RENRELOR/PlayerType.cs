/*
 * The kinds of chat player the chat window tells apart: the normal one is the player's own line,
 * which offers no actions (the popup's actions are on other players).
 */
namespace RENRELOR
{
    public static class PlayerType
    {
        public const ChatUserType Normal = ChatUserType.Me;
    }
}
