/*
 * A collection of resources loaded by ID (effects, sounds).
 */
namespace RENRELOR
{
    public interface IResourcesContainer
    {
    }
}
