/*
 * Player row in the battle UI, with identity and team flags, unit details and player level, and
 * statistics kept both as a dictionary and as a list.
 */
using System.Collections.Generic;
using RENRELOR;

namespace RENRELOR
{
	public interface IUIPlayer : IUIItem
	{
		bool IsMe { get; }

		bool IsKiller { get; }

		bool IsBot { get; set; }

		int Team { get; }

		string UnitName { get; set; }

		UnitClass UnitClass { get; set; }

		int UnitLevel { get; set; }

		bool UnitIsPremium { get; set; }

		bool IsDestroyed { get; }

		int PlayerLevel { get; set; }

		Dictionary<int, IUIStatItem> CommonItems { get; }

		List<IUIStatItem> StatisticItems { get; }

		int GetStatisticItem (StatisticParameter parameter, int defaultValue = 0);

	    bool AddStatisticItem (StatisticParameter parameter, int value = 0);

	    /// <summary>
	    /// value and replace default to 0 and false, so a call that gives only the parameter passes
	    /// those.
	    /// </summary>
	    void ChangeStatisticItem (StatisticParameter parameter, int value = 0, bool replace = false);

		void ClearStatistics ();

		void SetUnit(IUnitBehaviour _unit);
    }
}
