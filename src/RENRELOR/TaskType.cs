/*
 * Task kinds, OneBattle or Accumulative. OneBattle is zero and so the default.
 */
namespace RENRELOR
{
    public enum TaskType
    {
        OneBattle,
        Accumulative
    }
}
