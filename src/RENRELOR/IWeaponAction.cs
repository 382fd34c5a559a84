/*
 * One executable weapon action, run through the parameterless Execute.
 */
namespace RENRELOR
{
    public interface IWeaponAction
    {
        void Execute();
    }
}
