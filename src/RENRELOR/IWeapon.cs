/*
 * A weapon that can be used, with a separate UpdateTimer call for its timer.
 */
namespace RENRELOR
{
    public interface IWeapon
    {
        void Use();

        void UpdateTimer();
    }
}
