/*
 * A decal asset to end a decal try-on with (Model.EndDecalTrialWith).
 */
namespace RENRELOR
{
    public class Decal : DecalEntity
    {
    }
}
