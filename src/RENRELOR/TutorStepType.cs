/*
 * There is no None member, so an unset value reads as Click.
 */
namespace RENRELOR
{
    public enum TutorStepType
    {
        Click,
        BuyShell,
        BuyCamouflage,
        GoToBattle,
        LookAt,
        CheckPoints,
        Attack,
        Gretings,
        Rotate,
        Move,
        Repair,
        Shoot,
        Zoom
    }
}
