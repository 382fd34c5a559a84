/*
 * Statistics service working over lists of IStatisticItem: it sums by parameter or by unit id,
 * filters by parameter or by unit id, and also serves ratings, condition checks and progress.
 */
using System.Collections.Generic;
using Tanks.Models;
using UnityEngine;
using Tanks.Rating;

namespace RENRELOR
{
	public interface IStatistics : IStatic, ISender, ISubscriber
	{
		bool RatingsAvailable { get; }

		List<IStatisticItem> SummaryStats { get; }

		/// <summary>
		/// The summing and filtering methods take the list they work on, so they can be applied to
		/// any item list, not only SummaryStats.
		/// </summary>
		List<IStatisticItem> SummStatByParameter (List<IStatisticItem> statisticItems);

		List<IStatisticItem> SummStatByUnitID (List<IStatisticItem> statisticItems);

		IStatisticItem GetStatByParameter (StatisticParameter parameter);

		List<IStatisticItem> GetStatByParameter (List<IStatisticItem> statisticItems, StatisticParameter parameter);

		List<IStatisticItem> GetStatByUnitID (List<IStatisticItem> statisticItems, int unitID);

		IUIRatings GetRatings(RatingArea area, RatingPeriod period);

		IUIRatingsPlaces GetRatingsPlaces ();

        /// <summary>
        /// Checks a whole array of conditions and returns a single Status.
        /// </summary>
        Status CheckConditions (ICondition[] condition);

		Clamper GetProgress (ICondition condition);
    }
}
