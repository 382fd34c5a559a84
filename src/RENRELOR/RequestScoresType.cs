/*
 * Kinds of score request, with None at zero as the default.
 */
namespace RENRELOR
{
    public enum RequestScoresType
    {
        None,
        User,
        EndBattle,
        Universal
    }
}
