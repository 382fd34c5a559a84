/*
 * Period of a rating. AllTime is zero and so the default.
 */
namespace RENRELOR
{
    public enum RatingPeriod
    {
        AllTime,
        Week,
        Month,
        Year
    }
}
