/*
 * An asset the game loads by its ID and path (an effect, a sound).
 */
namespace RENRELOR
{
    public interface IResource
    {
    }
}
