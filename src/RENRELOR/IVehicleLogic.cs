/*
 * Vehicle control contract that starts and stops a burst, moves and animates a clone, moves the
 * player, and exposes two axis accelerations and a BackInverse flag.
 */
namespace RENRELOR
{
    public interface IVehicleLogic
    {
        void StartBurst();

        void StopBurst();

        void MoveClone();

        void MovePlayer();

        void AnimateClone();

        void StoreCloneRotation();

        bool BackInverse { get; }

        float YAxisAcceleration { get; }

        float XAxisAcceleration { get; }
    }
}
