/*
 * Maps each RatingArea to a place and to a shift, using two dictionaries with the same key type.
 */
using System.Collections.Generic;

namespace RENRELOR
{
    public interface IUIRatingsPlaces
    {
        Dictionary<RatingArea, int> Places { get; }

        Dictionary<RatingArea, int> Shifts { get; }
    }
}
