/*
 * Statistics held as a dictionary from StatisticParameter to an integer value.
 */
using RENRELOR;
using System.Collections.Generic;

namespace RENRELOR
{
	public interface ISimpleStat 
	{
		Dictionary<StatisticParameter,int> Stats{ get; }
	}
}
