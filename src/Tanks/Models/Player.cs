/*
 * A social network's player, as ISocialService.Player gives it.
 */
namespace Tanks.Models
{
    public class Player
    {
    }
}
