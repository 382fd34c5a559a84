/*
 * The player's place in each rating area and how it changed.
 */
using System.Collections.Generic;

namespace RENRELOR
{
    public class RatingsPlaces : IUIRatingsPlaces
    {
        public RatingsPlaces(Dictionary<RatingArea, int> places, Dictionary<RatingArea, int> shifts)
        {
            Places = places;
            Shifts = shifts;
        }

        public Dictionary<RatingArea, int> Places { get; private set; }

        public Dictionary<RatingArea, int> Shifts { get; private set; }
    }
}
