/*
 * The kinds of chat player the chat window tells apart: a normal player is a simple chat user.
 */
namespace RENRELOR
{
    public static class PlayerType
    {
        public const ChatUserType Normal = ChatUserType.Simple;
    }
}
