/*
 * Describes one leaderboard page for the UI: its area, period, name, duration and rows, plus a
 * separate Me row for the viewer.
 */
using System.Collections.Generic;

namespace RENRELOR
{
    public interface IUIRatings
    {
        RatingArea Area { get; }

        RatingPeriod Period { get; }

        List<IUIRating> List { get; }

        string Name { get; }

        IUIRating Me { get; }

        int Duration { get; }
    }
}
